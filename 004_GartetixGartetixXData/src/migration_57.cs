namespace Gartetix.GartetixX.Data
{
    using System;
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Data.Entity.Migrations.Builders;
    using System.Data.Entity.Migrations.Model;

    /// <summary>
    /// Defines the <see cref="migration_57 " />
    /// </summary>
    [GeneratedCode("EntityFramework.Migrations", "6.4.4")]
    public sealed class migration_57 : DbMigration, IMigrationMetadata
    {
        /// <summary>
        /// The resources
        /// </summary>
        private readonly System.Resources.ResourceManager Resources = new System.Resources.ResourceManager(typeof(migration_57));

        /// <summary>
        /// The Up
        /// </summary>
        public override void Up()
        {
            AddColumn("dbo.StoredDocuments", "ParentDocumentID", c => c.Int());
            AddColumn("dbo.StoredDocuments", "StoredDocumentStatus", c => c.String());
            CreateIndex("dbo.StoredDocuments", "ParentDocumentID");
            AddForeignKey("dbo.StoredDocuments", "ParentDocumentID", "dbo.StoredDocuments", "StoredDocumentID");
        }

        /// <summary>
        /// The Down
        /// </summary>
        public override void Down()
        {
            DropForeignKey("dbo.StoredDocuments", "ParentDocumentID", "dbo.StoredDocuments");
            DropIndex("dbo.StoredDocuments", new[] { "ParentDocumentID" });
            DropColumn("dbo.StoredDocuments", "StoredDocumentStatus");
            DropColumn("dbo.StoredDocuments", "ParentDocumentID");
        }
        string IMigrationMetadata.Id => "202510291207147_migration_57";

        string IMigrationMetadata.Source => null;

        string IMigrationMetadata.Target => Resources.GetString ("Target");
    }
}
