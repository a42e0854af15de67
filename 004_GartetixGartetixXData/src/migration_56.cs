namespace Gartetix.GartetixX.Data
{
    using System;
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Data.Entity.Migrations.Builders;
    using System.Data.Entity.Migrations.Model;

    /// <summary>
    /// Provides the migration that adds the sub chapter styles to the template chapters.
    /// </summary>
    [GeneratedCode("EntityFramework.Migrations", "6.4.4")]
    public sealed class migration_56 : DbMigration, IMigrationMetadata
    {
        /// <summary>
        /// The resources
        /// </summary>
        private readonly System.Resources.ResourceManager Resources = new System.Resources.ResourceManager(typeof(migration_56));

        /// <summary>
        /// Ups the database.
        /// </summary>
        public override void Up()
        {
            AddColumn("dbo.TemplateChapters", "SubChapterStylesAsString", c => c.String(maxLength: 4000));
        }

        /// <summary>
        /// Downs this instance.
        /// </summary>
        public override void Down()
        {
            DropColumn("dbo.TemplateChapters", "SubChapterStylesAsString");
        }
        string IMigrationMetadata.Id => "202502140804285_migration_56";

        string IMigrationMetadata.Source => null;

        string IMigrationMetadata.Target => Resources.GetString ("Target");
    }
}
