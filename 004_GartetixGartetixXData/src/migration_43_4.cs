/*
 * Entity Framework migration that adds twelve columns to dbo.Audit, covering time, module, form,
 * company, database, query, message and machine details. Down drops the same columns in reverse
 * order, so a rollback restores the prior table shape. The metadata members supply the ordering Id
 * and the stored target model.
 */
using System.Data.Entity.Migrations;

namespace Gartetix.GartetixX.Data
{
    using System;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    
    public sealed partial class migration_43_4 : DbMigration, IMigrationMetadata
    {
        /// <summary>
        /// The resources
        /// </summary>
        private readonly System.Resources.ResourceManager Resources = new System.Resources.ResourceManager(typeof(migration_43_4));

        public override void Up()
        {
            // ActionID is an identity column, so the database numbers rows itself and inserts must
            // not supply it.
            AddColumn("dbo.Audit", "ActionID", c => c.Int(nullable: false, identity: true));
            AddColumn("dbo.Audit", "AccessTime", c => c.DateTime());
            AddColumn("dbo.Audit", "ModuleName", c => c.String(maxLength: 4000));
            AddColumn("dbo.Audit", "FormName", c => c.String(maxLength: 4000));
            // CompanyId is the only added non-nullable column without identity.
            AddColumn("dbo.Audit", "CompanyId", c => c.Int(nullable: false));
            AddColumn("dbo.Audit", "CompanyName", c => c.String(maxLength: 4000));
            AddColumn("dbo.Audit", "DatabaseName", c => c.String(maxLength: 4000));
            AddColumn("dbo.Audit", "Query", c => c.String(maxLength: 4000));
            AddColumn("dbo.Audit", "Message", c => c.String(maxLength: 4000));
            AddColumn("dbo.Audit", "MachineName", c => c.String(maxLength: 4000));
            AddColumn("dbo.Audit", "MachineDomain", c => c.String(maxLength: 4000));
            AddColumn("dbo.Audit", "MachineIpAddress", c => c.String(maxLength: 4000));
        }
        
        /// <summary>
        /// Must stay the exact mirror of Up; any column added there needs a matching DropColumn
        /// here.
        /// </summary>
        public override void Down()
        {
            DropColumn("dbo.Audit", "MachineIpAddress");
            DropColumn("dbo.Audit", "MachineDomain");
            DropColumn("dbo.Audit", "MachineName");
            DropColumn("dbo.Audit", "Message");
            DropColumn("dbo.Audit", "Query");
            DropColumn("dbo.Audit", "DatabaseName");
            DropColumn("dbo.Audit", "CompanyName");
            DropColumn("dbo.Audit", "CompanyId");
            DropColumn("dbo.Audit", "FormName");
            DropColumn("dbo.Audit", "ModuleName");
            DropColumn("dbo.Audit", "AccessTime");
            DropColumn("dbo.Audit", "ActionID");
        }
        /// <summary>
        /// Migrations are applied in Id order, so the numeric prefix places this one.
        /// </summary>
        string IMigrationMetadata.Id => "000000000000043_migration_43_4";

        string IMigrationMetadata.Source => null;

        /// <summary>
        /// Reads the serialized target model from this class's embedded resources.
        /// </summary>
        string IMigrationMetadata.Target => Resources.GetString ("Target");
    }
}
