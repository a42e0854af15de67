namespace Gartetix.GartetixX.Data
{
    using System;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("EntityFramework.Migrations", "6.1.3-40302")]
    public sealed partial class init : DbMigration, IMigrationMetadata
    {
        /// <summary>
        /// The resources
        /// </summary>
        private readonly System.Resources.ResourceManager Resources = new System.Resources.ResourceManager(typeof(init));

        public override void Up()
        {
            CreateTable(
                "dbo.CD",
                c => new
                    {
                        CdId = c.Int(nullable: false, identity: true),
                        Name = c.String(nullable: false, unicode: false),
                        ClassField = c.Int(nullable: false),
                        TypeField = c.Int(nullable: false),
                        Description = c.String(nullable: false, unicode: false),
                        DataSource = c.Int(nullable: false),
                        Sponsored = c.Int(nullable: false),
                        Readonly = c.Int(nullable: false),
                        Tag = c.String(nullable: false, unicode: false),
                        CdDomainId = c.Int(nullable: false),
                        AdmVisible = c.Int(nullable: false),
                        AdmReadonly = c.Int(nullable: false),
                        UserUploaded = c.Int(nullable: false),
                        Timestamp = c.DateTime(nullable: false, precision: 0),
                        CommitTime = c.DateTime(nullable: false, precision: 0),
                        CommitUsername = c.String(nullable: false, unicode: false),
                        TradeType = c.Int(nullable: false),
                        Hierarchy = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.CdId);
            
            CreateTable(
                "dbo.CDMultiLang",
                c => new
                    {
                        CdId = c.Int(nullable: false),
                        Lang = c.Int(nullable: false),
                        Name = c.String(nullable: false, unicode: false),
                        Description = c.String(nullable: false, unicode: false),
                        Timestamp = c.DateTime(nullable: false, precision: 0),
                        CommitTime = c.DateTime(nullable: false, precision: 0),
                        CommitUsername = c.String(nullable: false, unicode: false),
                    })
                .PrimaryKey(t => new { t.CdId, t.Lang });
            
            CreateTable(
                "dbo.PXDomain",
                c => new
                    {
                        DomainId = c.Int(nullable: false, identity: true),
                        Name = c.String(nullable: false, unicode: false),
                        Description = c.String(nullable: false, unicode: false),
                        Service = c.String(nullable: false, unicode: false),
                        DomainController = c.String(nullable: false, unicode: false),
                        Tag = c.String(nullable: false, unicode: false),
                        Timestamp = c.DateTime(nullable: false, precision: 0),
                        CommitTime = c.DateTime(nullable: false, precision: 0),
                        CommitUsername = c.String(nullable: false, unicode: false),
                    })
                .PrimaryKey(t => t.DomainId);
            
            CreateTable(
                "dbo.PXFavorites",
                c => new
                    {
                        FavoriteId = c.Int(nullable: false, identity: true),
                        The = c.Int(nullable: false),
                        Far = c.Int(nullable: false),
                        Prt = c.Int(nullable: false),
                        Act = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.FavoriteId);
            
            CreateTable(
                "dbo.PXGroup",
                c => new
                    {
                        GroupId = c.Int(nullable: false, identity: true),
                        DomainId = c.Int(nullable: false),
                        Name = c.String(nullable: false, unicode: false),
                        Description = c.String(nullable: false, unicode: false),
                        Tag = c.String(nullable: false, unicode: false),
                        Timestamp = c.DateTime(nullable: false, precision: 0),
                        CommitTime = c.DateTime(nullable: false, precision: 0),
                        CommitUsername = c.String(nullable: false, unicode: false),
                    })
                .PrimaryKey(t => t.GroupId);
            
            CreateTable(
                "dbo.PXGroup2Group",
                c => new
                    {
                        GroupId = c.Int(nullable: false),
                        MemberGroupId = c.Int(nullable: false),
                    })
                .PrimaryKey(t => new { t.GroupId, t.MemberGroupId })
                .ForeignKey("dbo.PXGroup", t => t.GroupId)
                .ForeignKey("dbo.PXGroup", t => t.MemberGroupId)
                .Index(t => t.GroupId)
                .Index(t => t.MemberGroupId);
            
            CreateTable(
                "dbo.PXGroup2User",
                c => new
                    {
                        GroupId = c.Int(nullable: false),
                        MemberUserId = c.Int(nullable: false),
                    })
                .PrimaryKey(t => new { t.GroupId, t.MemberUserId })
                .ForeignKey("dbo.PXGroup", t => t.GroupId)
                .ForeignKey("dbo.PXUser", t => t.MemberUserId)
                .Index(t => t.GroupId)
                .Index(t => t.MemberUserId);
            
            CreateTable(
                "dbo.PXUser",
                c => new
                    {
                        UserId = c.Int(nullable: false, identity: true),
                        Username = c.String(nullable: false, unicode: false),
                        DomainId = c.Int(nullable: false),
                        NameFamily = c.String(nullable: false, unicode: false),
                        NameFirst = c.String(nullable: false, unicode: false),
                        NameMiddle = c.String(nullable: false, unicode: false),
                        Email = c.String(nullable: false, unicode: false),
                        Description = c.String(nullable: false, unicode: false),
                        LogonTime = c.DateTime(nullable: false, precision: 0),
                        Enabled = c.Int(nullable: false),
                        Session = c.String(nullable: false, unicode: false),
                        Tag = c.String(nullable: false, unicode: false),
                        Timestamp = c.DateTime(nullable: false, precision: 0),
                        CommitTime = c.DateTime(nullable: false, precision: 0),
                        CommitUsername = c.String(nullable: false, unicode: false),
                    })
                .PrimaryKey(t => t.UserId);
            
            CreateTable(
                "dbo.PXPermission",
                c => new
                    {
                        PermissionId = c.Int(nullable: false, identity: true),
                        OperationId = c.Int(nullable: false),
                        GroupId = c.Int(nullable: false),
                        User = c.Int(nullable: false),
                        Power = c.Int(nullable: false),
                        Own = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.PermissionId)
                .ForeignKey("dbo.PXGroup", t => t.GroupId)
                .ForeignKey("dbo.PXOperation", t => t.OperationId)
                .ForeignKey("dbo.PXUser", t => t.User)
                .Index(t => t.OperationId)
                .Index(t => t.GroupId)
                .Index(t => t.User);
            
            CreateTable(
                "dbo.PXOperation",
                c => new
                    {
                        OperationId = c.Int(nullable: false, identity: true),
                        Name = c.String(nullable: false, unicode: false),
                        Description = c.String(nullable: false, unicode: false),
                        Tag = c.String(nullable: false, unicode: false),
                        Timestamp = c.DateTime(nullable: false, precision: 0),
                        CommitTime = c.DateTime(nullable: false, precision: 0),
                        CommitUsername = c.String(nullable: false, unicode: false),
                        UserUploaded = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.OperationId);
            
            CreateTable(
                "dbo.PXReadHistory",
                c => new
                    {
                        ReadHistoryId = c.Int(nullable: false, identity: true),
                        The = c.Int(nullable: false),
                        Far = c.Int(nullable: false),
                        Act = c.Int(nullable: false),
                        X00 = c.Int(nullable: false),
                        X01 = c.Int(nullable: false),
                        X02 = c.Int(nullable: false),
                        X03 = c.Int(nullable: false),
                        X04 = c.Int(nullable: false),
                        X05 = c.Int(nullable: false),
                        X06 = c.Int(nullable: false),
                        X07 = c.Int(nullable: false),
                        X08 = c.Int(nullable: false),
                        X09 = c.Int(nullable: false),
                        X10 = c.Int(nullable: false),
                        X11 = c.Int(nullable: false),
                        X12 = c.Int(nullable: false),
                        X13 = c.Int(nullable: false),
                        X14 = c.Int(nullable: false),
                        X15 = c.Int(nullable: false),
                        X16 = c.Int(nullable: false),
                        X17 = c.Int(nullable: false),
                        X18 = c.Int(nullable: false),
                        X19 = c.Int(nullable: false),
                        X20 = c.Int(nullable: false),
                        X21 = c.Int(nullable: false),
                        X22 = c.Int(nullable: false),
                        X23 = c.Int(nullable: false),
                        X24 = c.Int(nullable: false),
                        X25 = c.Int(nullable: false),
                        X26 = c.Int(nullable: false),
                        X27 = c.Int(nullable: false),
                        X28 = c.Int(nullable: false),
                        X29 = c.Int(nullable: false),
                        X30 = c.Int(nullable: false),
                        X31 = c.Int(nullable: false),
                        X32 = c.Int(nullable: false),
                        X33 = c.Int(nullable: false),
                        X34 = c.Int(nullable: false),
                        X35 = c.Int(nullable: false),
                        X36 = c.Int(nullable: false),
                        X37 = c.Int(nullable: false),
                        X38 = c.Int(nullable: false),
                        X39 = c.Int(nullable: false),
                        X40 = c.Int(nullable: false),
                        X41 = c.Int(nullable: false),
                        X42 = c.Int(nullable: false),
                        X43 = c.Int(nullable: false),
                        X44 = c.Int(nullable: false),
                        X45 = c.Int(nullable: false),
                        X46 = c.Int(nullable: false),
                        X47 = c.Int(nullable: false),
                        X48 = c.Int(nullable: false),
                        X49 = c.Int(nullable: false),
                        X50 = c.Int(nullable: false),
                        X51 = c.Int(nullable: false),
                        X52 = c.Int(nullable: false),
                        X53 = c.Int(nullable: false),
                        X54 = c.Int(nullable: false),
                        X55 = c.Int(nullable: false),
                        X56 = c.Int(nullable: false),
                        X57 = c.Int(nullable: false),
                        X58 = c.Int(nullable: false),
                        X59 = c.Int(nullable: false),
                        X60 = c.Int(nullable: false),
                        X61 = c.Int(nullable: false),
                        X62 = c.Int(nullable: false),
                        X63 = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.ReadHistoryId);
            
            CreateTable(
                "dbo.PXRecordspec",
                c => new
                    {
                        RecordspecId = c.Int(nullable: false, identity: true),
                        Name = c.String(nullable: false, unicode: false),
                        Idd = c.Int(nullable: false),
                        Status = c.Int(nullable: false),
                        Description = c.String(nullable: false, unicode: false),
                        ForTheDirectory = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.RecordspecId);
            
            CreateTable(
                "dbo.PXSearch",
                c => new
                    {
                        SearchId = c.Int(nullable: false, identity: true),
                        Type = c.Int(nullable: false),
                        UserId = c.Int(nullable: false),
                        Desc = c.Int(nullable: false),
                        SearchIs = c.Int(nullable: false),
                        Free = c.String(nullable: false, unicode: false),
                        StatusField = c.Int(nullable: false),
                        Public = c.Int(nullable: false),
                        UserVisible = c.Int(nullable: false),
                        DisplayField = c.Int(nullable: false),
                        X00 = c.Int(nullable: false),
                        X01 = c.Int(nullable: false),
                        X02 = c.Int(nullable: false),
                        X03 = c.Int(nullable: false),
                        X04 = c.Int(nullable: false),
                        X05 = c.Int(nullable: false),
                        X06 = c.Int(nullable: false),
                        X07 = c.Int(nullable: false),
                        X08 = c.Int(nullable: false),
                        X09 = c.Int(nullable: false),
                        X10 = c.Int(nullable: false),
                        X11 = c.Int(nullable: false),
                        X12 = c.Int(nullable: false),
                        X13 = c.Int(nullable: false),
                        X14 = c.Int(nullable: false),
                        X15 = c.Int(nullable: false),
                        X16 = c.Int(nullable: false),
                        X17 = c.Int(nullable: false),
                        X18 = c.Int(nullable: false),
                        X19 = c.Int(nullable: false),
                        X20 = c.Int(nullable: false),
                        X21 = c.Int(nullable: false),
                        X22 = c.Int(nullable: false),
                        X23 = c.Int(nullable: false),
                        X24 = c.Int(nullable: false),
                        X25 = c.Int(nullable: false),
                        X26 = c.Int(nullable: false),
                        X27 = c.Int(nullable: false),
                        X28 = c.Int(nullable: false),
                        X29 = c.Int(nullable: false),
                        X30 = c.Int(nullable: false),
                        X31 = c.Int(nullable: false),
                        X32 = c.Int(nullable: false),
                        X33 = c.Int(nullable: false),
                        X34 = c.Int(nullable: false),
                        X35 = c.Int(nullable: false),
                        X36 = c.Int(nullable: false),
                        X37 = c.Int(nullable: false),
                        X38 = c.Int(nullable: false),
                        X39 = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.SearchId);
            
            CreateTable(
                "dbo.PXSetting",
                c => new
                    {
                        SettingId = c.Int(nullable: false, identity: true),
                        Name = c.String(nullable: false, unicode: false),
                        Title = c.String(nullable: false, unicode: false),
                        Entity = c.String(nullable: false, unicode: false),
                        Value = c.String(nullable: false, unicode: false),
                        Tag = c.String(nullable: false, unicode: false),
                        Timestamp = c.DateTime(nullable: false, precision: 0),
                    })
                .PrimaryKey(t => t.SettingId);
            
            CreateTable(
                "dbo.PXUser2User",
                c => new
                    {
                        UserId = c.Int(nullable: false),
                        MemberUserId = c.Int(nullable: false),
                    })
                .PrimaryKey(t => new { t.UserId, t.MemberUserId })
                .ForeignKey("dbo.PXUser", t => t.MemberUserId)
                .ForeignKey("dbo.PXUser", t => t.UserId)
                .Index(t => t.UserId)
                .Index(t => t.MemberUserId);
            
            CreateTable(
                "dbo.PXWork",
                c => new
                    {
                        WorkId = c.Int(nullable: false, identity: true),
                        No = c.Int(nullable: false),
                        N1 = c.Int(nullable: false),
                        Far = c.Int(nullable: false),
                        Prt = c.Int(nullable: false),
                        Act = c.Int(nullable: false),
                        X00 = c.Int(nullable: false),
                        X01 = c.Int(nullable: false),
                        X02 = c.Int(nullable: false),
                        X03 = c.Int(nullable: false),
                        X04 = c.Int(nullable: false),
                        X05 = c.Int(nullable: false),
                        X06 = c.Int(nullable: false),
                        X07 = c.Int(nullable: false),
                        X08 = c.Int(nullable: false),
                        X09 = c.Int(nullable: false),
                        X10 = c.Int(nullable: false),
                        X11 = c.Int(nullable: false),
                        T00 = c.String(nullable: false, unicode: false),
                    })
                .PrimaryKey(t => t.WorkId);
            
            CreateTable(
                "dbo.PXWork2Grp",
                c => new
                    {
                        WorkId = c.Int(nullable: false),
                        GroupId = c.Int(nullable: false),
                    })
                .PrimaryKey(t => new { t.WorkId, t.GroupId })
                .ForeignKey("dbo.PXGroup", t => t.GroupId)
                .ForeignKey("dbo.PXWork", t => t.WorkId)
                .Index(t => t.WorkId)
                .Index(t => t.GroupId);
            
        }
        
        public override void Down()
        {
            DropForeignKey("dbo.PXWork2Grp", "WorkId", "dbo.PXWork");
            DropForeignKey("dbo.PXWork2Grp", "GroupId", "dbo.PXGroup");
            DropForeignKey("dbo.PXUser2User", "UserId", "dbo.PXUser");
            DropForeignKey("dbo.PXUser2User", "MemberUserId", "dbo.PXUser");
            DropForeignKey("dbo.PXPermission", "User", "dbo.PXUser");
            DropForeignKey("dbo.PXPermission", "OperationId", "dbo.PXOperation");
            DropForeignKey("dbo.PXPermission", "GroupId", "dbo.PXGroup");
            DropForeignKey("dbo.PXGroup2User", "MemberUserId", "dbo.PXUser");
            DropForeignKey("dbo.PXGroup2User", "GroupId", "dbo.PXGroup");
            DropForeignKey("dbo.PXGroup2Group", "MemberGroupId", "dbo.PXGroup");
            DropForeignKey("dbo.PXGroup2Group", "GroupId", "dbo.PXGroup");
            DropIndex("dbo.PXWork2Grp", new[] { "GroupId" });
            DropIndex("dbo.PXWork2Grp", new[] { "WorkId" });
            DropIndex("dbo.PXUser2User", new[] { "MemberUserId" });
            DropIndex("dbo.PXUser2User", new[] { "UserId" });
            DropIndex("dbo.PXPermission", new[] { "User" });
            DropIndex("dbo.PXPermission", new[] { "GroupId" });
            DropIndex("dbo.PXPermission", new[] { "OperationId" });
            DropIndex("dbo.PXGroup2User", new[] { "MemberUserId" });
            DropIndex("dbo.PXGroup2User", new[] { "GroupId" });
            DropIndex("dbo.PXGroup2Group", new[] { "MemberGroupId" });
            DropIndex("dbo.PXGroup2Group", new[] { "GroupId" });
            DropTable("dbo.PXWork2Grp");
            DropTable("dbo.PXWork");
            DropTable("dbo.PXUser2User");
            DropTable("dbo.PXSetting");
            DropTable("dbo.PXSearch");
            DropTable("dbo.PXRecordspec");
            DropTable("dbo.PXReadHistory");
            DropTable("dbo.PXOperation");
            DropTable("dbo.PXPermission");
            DropTable("dbo.PXUser");
            DropTable("dbo.PXGroup2User");
            DropTable("dbo.PXGroup2Group");
            DropTable("dbo.PXGroup");
            DropTable("dbo.PXFavorites");
            DropTable("dbo.PXDomain");
            DropTable("dbo.CDMultiLang");
            DropTable("dbo.CD");
        }
        string IMigrationMetadata.Id => "000000000000000_init";

        string IMigrationMetadata.Source => null;

        string IMigrationMetadata.Target => Resources.GetString ("Target");
    }
}
