/*
 * Entity Framework migration: Up adds a text column to dbo.HelpMaster and indexes IHELPID, and
 * Down undoes both in reverse order.
 */
namespace Gartetix.GartetixX.Data
{
    using System;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    
    public sealed partial class migration_27 : DbMigration, IMigrationMetadata {
        /// <summary>
        /// The resources
        /// </summary>
        private readonly System.Resources.ResourceManager Resources = new System.Resources.ResourceManager(typeof(migration_27));

        
        public override void Up() {
            AddColumn("dbo.HelpMaster", "SHELPNAME", c => c.String(maxLength: 4000));
            CreateIndex("dbo.HelpMaster", "IHELPID", name: "PK_HelpMaster");
        }
        
        public override void Down() {
            // The index is dropped before the column, undoing Up's last step first.
            DropIndex("dbo.HelpMaster", "PK_HelpMaster");
            DropColumn("dbo.HelpMaster", "SHELPNAME");
        }
        /// <summary>
        /// The zero-padded numeric prefix orders this migration among the others when they are
        /// applied.
        /// </summary>
        string IMigrationMetadata.Id => "000000000000027_migration_27";

        string IMigrationMetadata.Source => null;

        /// <summary>
        /// The model snapshot after this migration, read from the resources named for this class.
        /// </summary>
        string IMigrationMetadata.Target => Resources.GetString ("Target");
    }
}
