namespace Gartetix.GartetixX.Data
{
    using System;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    
    [System.CodeDom.Compiler.GeneratedCode("EntityFramework.Migrations", "6.1.3-40302")]
    public sealed partial class migration_3 : DbMigration, IMigrationMetadata
    {
        /// <summary>
        /// The resources
        /// </summary>
        private readonly System.Resources.ResourceManager Resources = new System.Resources.ResourceManager(typeof(migration_3));

        public override void Up()
        {
            AddColumn("dbo.tand_gro_tool", "os_handler_id", c => c.Int(nullable: false));
            AddColumn("dbo.tand_gro_tool", "os_coop_id", c => c.Int(nullable: false));
            AddColumn("dbo.tand_gro_tool", "os_co_user_account_id", c => c.Int(nullable: false));
            AddColumn("dbo.tand_gro_tool", "due_db_store_id", c => c.Int());
            AddColumn("dbo.tand_gro_tool", "due_coop_id", c => c.Int());
            AddColumn("dbo.tand_gro_tool", "due_co_user_account_id", c => c.Int());
            AddColumn("dbo.tand_gro_tool", "custom_created_at", c => c.Int());
            AddColumn("dbo.tand_gro_tool", "custom_created_epoch", c => c.Int());
            AddColumn("dbo.tand_gro_tool", "os_return_status", c => c.String(maxLength: 8000));
        }
        
        public override void Down()
        {
            DropColumn("dbo.tand_gro_tool", "os_return_status");
            DropColumn("dbo.tand_gro_tool", "custom_created_epoch");
            DropColumn("dbo.tand_gro_tool", "custom_created_at");
            DropColumn("dbo.tand_gro_tool", "due_co_user_account_id");
            DropColumn("dbo.tand_gro_tool", "due_coop_id");
            DropColumn("dbo.tand_gro_tool", "due_db_store_id");
            DropColumn("dbo.tand_gro_tool", "os_co_user_account_id");
            DropColumn("dbo.tand_gro_tool", "os_coop_id");
            DropColumn("dbo.tand_gro_tool", "os_handler_id");
        }
        string IMigrationMetadata.Id => "000000000000003_migration_3";

        string IMigrationMetadata.Source => null;

        string IMigrationMetadata.Target => Resources.GetString ("Target");
    }
}
