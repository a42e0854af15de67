namespace Gartetix.GartetixX.Data
{
    using System;
    using System.Data.Entity.Migrations;
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("EntityFramework.Migrations", "6.4.4")]
    public sealed partial class migration_43 : System.Data.Entity.Migrations.DbMigration, System.Data.Entity.Migrations.Infrastructure.IMigrationMetadata
    {
        
        public override void Up()
        {
            this.CreateTable(
                    "dbo.Branches",
                    c => new
                        {
                            BranchId = c.Int(nullable: false, identity: true),
                            ChainId = c.Int(nullable: false),
                            Name = c.String(nullable: false, maxLength: 50),
                            BranchCode = c.String(nullable: false, maxLength: 10),
                            Title = c.String(nullable: false, maxLength: 500),
                            Url = c.String(maxLength: 300),
                            Latitude = c.Single(nullable: false),
                            Longitude = c.Single(nullable: false),
                            Address = c.String(nullable: false),
                            PrimaryEmail = c.String(nullable: false, maxLength: 300),
                            SecondaryEmail = c.String(maxLength: 300),
                            IsWarehouse = c.Boolean(nullable: false),
                            IsSubscribed = c.Boolean(nullable: false),
                            LastModifiedBy = c.Int(nullable: false),
                            LastModifiedDate = c.DateTime(nullable: false),
                        })
                .PrimaryKey(t => t.BranchId)
                .ForeignKey("dbo.Chains", t => t.ChainId, cascadeDelete: true)
                .ForeignKey("GartetixXidentity.Users", t => t.LastModifiedBy, cascadeDelete: true)
                .Index(t => t.ChainId)
                .Index(t => t.LastModifiedBy);
            
            this.CreateTable(
                    "dbo.Chains",
                    c => new
                        {
                            ChainId = c.Int(nullable: false, identity: true),
                            PersonarId = c.Int(nullable: false),
                            PersonalId = c.String(maxLength: 11),
                            Name = c.String(nullable: false),
                            Title = c.String(nullable: false, maxLength: 500),
                            Icon = c.String(),
                            Url = c.String(maxLength: 300),
                            PrimaryEmail = c.String(maxLength: 300),
                            SecondaryEmail = c.String(maxLength: 300),
                            InternalPhone = c.String(),
                            PrimaryPhone = c.String(maxLength: 30),
                            SecondaryPhone = c.String(maxLength: 30),
                            Description = c.String(maxLength: 2000),
                            NotificationEmail = c.String(maxLength: 300),
                            LastModifiedBy = c.Int(nullable: false),
                            LastModifiedDate = c.DateTime(nullable: false),
                        })
                .PrimaryKey(t => t.ChainId)
                .ForeignKey("GartetixXidentity.Personars", t => t.PersonarId, cascadeDelete: true)
                .ForeignKey("GartetixXidentity.Users", t => t.LastModifiedBy, cascadeDelete: true)
                .Index(t => t.PersonarId)
                .Index(t => t.LastModifiedBy);
            
            CreateTable(
                    "dbo.BranchAreas",
                    c => new
                        {
                            BranchId = c.Int(nullable: false),
                            AreaId = c.Int(nullable: false),
                            LastModifiedDate = c.DateTime(nullable: false),
                            LastModifiedBy = c.Int(nullable: false),
                        })
                .PrimaryKey(t => new { t.BranchId, t.AreaId })
                .ForeignKey("dbo.Branches", t => t.BranchId, cascadeDelete: true)
                .ForeignKey("dbo.Areas", t => t.AreaId, cascadeDelete: true)
                .ForeignKey("GartetixXidentity.Users", t => t.LastModifiedBy, cascadeDelete: false)
                .Index(t => t.BranchId)
                .Index(t => t.AreaId)
                .Index(t => t.LastModifiedBy);
            
            AddColumn("dbo.AreaTypes", "Title", c => c.String(nullable: false, maxLength: 300));
            AddColumn("dbo.Areas", "Title", c => c.String(nullable: false, maxLength: 300));
            AddColumn("dbo.Areas", "BUrl", c => c.String(maxLength: 200));
            AddColumn("dbo.Areas", "Uri", c => c.String(maxLength: 250));
            AddColumn("dbo.Areas", "UriBU", c => c.String(maxLength: 300));
            AddColumn("dbo.Areas", "SeoId", c => c.Int(nullable: false));
            AddColumn("dbo.Areas", "SeoTitle", c => c.String(maxLength: 300));
            AddColumn("dbo.Areas", "SeoDescription", c => c.String(maxLength: 255));
            AddColumn("dbo.Areas", "SeoKeyword", c => c.String(maxLength: 500));
            AddColumn("dbo.Areas", "Latitude", c => c.Double(nullable: false));
            AddColumn("dbo.Areas", "Longitude", c => c.Double(nullable: false));
            AddColumn("dbo.Areas", "NumberOfLikes", c => c.Int(nullable: false));
            AddColumn("dbo.Areas", "NumberOfDislikes", c => c.Int(nullable: false));
            AddColumn("dbo.Areas", "NumberOfViews", c => c.Int(nullable: false));
            AddColumn("dbo.Areas", "DisplayOrder", c => c.Short(nullable: false));
            AddColumn("dbo.Products", "SeoId", c => c.Int(nullable: false));
            AddColumn("dbo.Products", "BarCode", c => c.Long(nullable: false));
            AddColumn("dbo.Products", "ManufacturerId", c => c.Byte());
            AddColumn("dbo.Products", "AgentId", c => c.Byte());
            AddColumn("dbo.Products", "Title", c => c.String(maxLength: 500));
            AddColumn("dbo.Products", "BUrl", c => c.String(maxLength: 255));
            AddColumn("dbo.Products", "Uri", c => c.String(maxLength: 250));
            AddColumn("dbo.Products", "UriBU", c => c.String(maxLength: 300));
            AddColumn("dbo.Products", "Image", c => c.String());
            AddColumn("dbo.Products", "SeoTitle", c => c.String(maxLength: 300));
            AddColumn("dbo.Products", "SeoDescription", c => c.String(maxLength: 255));
            AddColumn("dbo.Products", "SeoKeyword", c => c.String(maxLength: 500));
            AddColumn("dbo.Products", "NumberOfLikes", c => c.Int(nullable: false));
            AddColumn("dbo.Products", "NumberOfDislikes", c => c.Int(nullable: false));
            AddColumn("dbo.Products", "NumberOfViews", c => c.Int(nullable: false));
            AddColumn("dbo.Products", "DisplayOrder", c => c.Short(nullable: false));
            AlterColumn("dbo.AreaLogs", "ParentId", c => c.Int());
            AlterColumn("dbo.TradeTypeLogs", "OrderId", c => c.Int());
            AlterColumn("dbo.Products", "UnitPrice", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            AlterColumn("dbo.Products", "CampaignPrice", c => c.Decimal(precision: 18, scale: 2));
            AlterColumn("dbo.Products", "LastModifiedDate", c => c.DateTime(nullable: false));
            CreateIndex("dbo.Areas", "ActorId");
            CreateIndex("dbo.Areas", "AreaTypeId");
            CreateIndex("dbo.AreaTypes", "ActorId");
            CreateIndex("dbo.AreaTypeLogs", "OrderId");
            CreateIndex("dbo.Products", "ManufacturerId");
            CreateIndex("dbo.Products", "AgentId");
            AddForeignKey("dbo.Areas", "ActorId", "dbo.Actors", "ActorId");
            AddForeignKey("dbo.AreaTypes", "ActorId", "dbo.Actors", "ActorId", cascadeDelete: false);
            AddForeignKey("dbo.Products", "AgentId", "dbo.Agents", "AgentId");
            AddForeignKey("dbo.Products", "ManufacturerId", "dbo.Manufacturers", "ManufacturerId");
            DropColumn("dbo.AreaTypes", "Name");
            DropColumn("dbo.Areas", "Name");
            DropColumn("dbo.Products", "Name");
            DropColumn("dbo.Products", "MafrId");
            DropColumn("dbo.Products", "AgntId");
        }
        
        public override void Down()
        {
            AddColumn("dbo.Products", "AgntId", c => c.Int(nullable: false));
            AddColumn("dbo.Products", "MafrId", c => c.Int(nullable: false));
            AddColumn("dbo.Products", "Name", c => c.String(maxLength: 500));
            AddColumn("dbo.Areas", "Name", c => c.String(nullable: false, maxLength: 300));
            AddColumn("dbo.AreaTypes", "Name", c => c.String(nullable: false, maxLength: 300));
            DropForeignKey("dbo.Branches", "LastModifiedBy", "GartetixXidentity.Users");
            DropForeignKey("dbo.Branches", "ChainId", "dbo.Chains");
            DropForeignKey("dbo.BranchAreas", "LastModifiedBy", "GartetixXidentity.Users");
            DropForeignKey("dbo.BranchAreas", "AreaId", "dbo.Areas");
            DropForeignKey("dbo.BranchAreas", "BranchId", "dbo.Branches");
            DropForeignKey("dbo.Chains", "LastModifiedBy", "GartetixXidentity.Users");
            DropForeignKey("dbo.Chains", "PersonarId", "GartetixXidentity.Personars");
            DropForeignKey("dbo.Products", "ManufacturerId", "dbo.Manufacturers");
            DropForeignKey("dbo.Products", "AgentId", "dbo.Agents");
            DropForeignKey("dbo.AreaTypes", "ActorId", "dbo.Actors");
            DropForeignKey("dbo.Areas", "ActorId", "dbo.Actors");
            DropIndex("dbo.BranchAreas", new[] { "LastModifiedBy" });
            DropIndex("dbo.BranchAreas", new[] { "AreaId" });
            DropIndex("dbo.BranchAreas", new[] { "BranchId" });
            DropIndex("dbo.Chains", new[] { "LastModifiedBy" });
            DropIndex("dbo.Chains", new[] { "PersonarId" });
            DropIndex("dbo.Branches", new[] { "LastModifiedBy" });
            DropIndex("dbo.Branches", new[] { "ChainId" });
            DropIndex("dbo.Products", new[] { "AgentId" });
            DropIndex("dbo.Products", new[] { "ManufacturerId" });
            DropIndex("dbo.AreaTypes", new[] { "ActorId" });
            DropIndex("dbo.AreaTypeLogs", new[] { "OrderId" });
            DropIndex("dbo.Areas", new[] { "AreaTypeId" });
            DropIndex("dbo.Areas", new[] { "ActorId" });
            AlterColumn("dbo.Products", "LastModifiedDate", c => c.DateTime());
            AlterColumn("dbo.Products", "CampaignPrice", c => c.Long());
            AlterColumn("dbo.Products", "UnitPrice", c => c.Long(nullable: false));
            AlterColumn("dbo.TradeTypeLogs", "OrderId", c => c.Int(nullable: false));
            AlterColumn("dbo.AreaLogs", "ParentId", c => c.Int(nullable: false));
            DropColumn("dbo.Products", "DisplayOrder");
            DropColumn("dbo.Products", "NumberOfViews");
            DropColumn("dbo.Products", "NumberOfDislikes");
            DropColumn("dbo.Products", "NumberOfLikes");
            DropColumn("dbo.Products", "SeoKeyword");
            DropColumn("dbo.Products", "SeoDescription");
            DropColumn("dbo.Products", "SeoTitle");
            DropColumn("dbo.Products", "Image");
            DropColumn("dbo.Products", "UriBU");
            DropColumn("dbo.Products", "Uri");
            DropColumn("dbo.Products", "BUrl");
            DropColumn("dbo.Products", "Title");
            DropColumn("dbo.Products", "AgentId");
            DropColumn("dbo.Products", "ManufacturerId");
            DropColumn("dbo.Products", "BarCode");
            DropColumn("dbo.Products", "SeoId");
            DropColumn("dbo.Areas", "DisplayOrder");
            DropColumn("dbo.Areas", "NumberOfViews");
            DropColumn("dbo.Areas", "NumberOfDislikes");
            DropColumn("dbo.Areas", "NumberOfLikes");
            DropColumn("dbo.Areas", "Longitude");
            DropColumn("dbo.Areas", "Latitude");
            DropColumn("dbo.Areas", "SeoKeyword");
            DropColumn("dbo.Areas", "SeoDescription");
            DropColumn("dbo.Areas", "SeoTitle");
            DropColumn("dbo.Areas", "SeoId");
            DropColumn("dbo.Areas", "UriBU");
            DropColumn("dbo.Areas", "Uri");
            DropColumn("dbo.Areas", "BUrl");
            DropColumn("dbo.Areas", "Title");
            DropColumn("dbo.AreaTypes", "Title");
            DropTable("dbo.BranchAreas");
            DropTable("dbo.Chains");
            DropTable("dbo.Branches");
        }
    }
}
