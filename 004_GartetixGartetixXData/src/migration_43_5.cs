/*
 * Defines one Entity Framework 6 schema migration that adds a single wide table and can take it
 * away again. Up builds the table: an auto-numbered integer key, two optional timestamps, several
 * free-text columns, a required TotalInvoice double and one hundred required Cost1 to Cost100
 * doubles. Down drops that same table, so the two methods are exact inverses. The migrations
 * runner calls Up when the database is moved forward past this migration and Down when it is
 * rolled back below it. The two methods share no state and touch no other table.
 */
namespace Gartetix.GartetixX.Data
{
    using System;
    using System.Data.Entity.Migrations;
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("EntityFramework.Migrations", "6.4.4")]
    public sealed partial class migration_43_5 : DbMigration
    {
        /// <summary>
        /// Runs once when this migration is applied. It issues a plain create statement with no
        /// existence check, so if dbo.tbl_OnlineEDI is already in the database, the call fails. The
        /// migrations runner then does not record this migration as applied.
        /// </summary>
        public override void Up()
        {
            // OnlineID is an identity column, so the database assigns it on insert: with SQL
            // Server's default seed and step, the first three rows get 1, 2 and 3. A failed or
            // rolled-back insert can still consume a number and leave a gap. CreatedDate and
            // LastEditDate are the only nullable non-string columns. Each string column is capped
            // at 4000 characters and accepts null. TotalInvoice and every CostN column are
            // declared non-nullable with no default value. An insert that omits any of these one
            // hundred and one doubles is therefore rejected by the database. An Entity Framework
            // entity with plain double properties avoids this by sending 0 for unset values. The
            // primary key is built with clustered set to false, so it is a nonclustered index, and
            // rows are not stored in OnlineID order.
            CreateTable(
                "dbo.tbl_OnlineEDI",
                c => new
                    {
                        OnlineID = c.Int(nullable: false, identity: true),
                        CreatedDate = c.DateTime(),
                        LastEditDate = c.DateTime(),
                        GartetixDocType = c.String(maxLength: 4000),
                        JobID = c.String(maxLength: 4000),
                        QuoteNumber = c.String(maxLength: 4000),
                        ExportFileName = c.String(maxLength: 4000),
                        TotalInvoice = c.Double(nullable: false),
                        MovementType = c.String(maxLength: 4000),
                        Cost1 = c.Double(nullable: false),
                        Cost2 = c.Double(nullable: false),
                        Cost3 = c.Double(nullable: false),
                        Cost4 = c.Double(nullable: false),
                        Cost5 = c.Double(nullable: false),
                        Cost6 = c.Double(nullable: false),
                        Cost7 = c.Double(nullable: false),
                        Cost8 = c.Double(nullable: false),
                        Cost9 = c.Double(nullable: false),
                        Cost10 = c.Double(nullable: false),
                        Cost11 = c.Double(nullable: false),
                        Cost12 = c.Double(nullable: false),
                        Cost13 = c.Double(nullable: false),
                        Cost14 = c.Double(nullable: false),
                        Cost15 = c.Double(nullable: false),
                        Cost16 = c.Double(nullable: false),
                        Cost17 = c.Double(nullable: false),
                        Cost18 = c.Double(nullable: false),
                        Cost19 = c.Double(nullable: false),
                        Cost20 = c.Double(nullable: false),
                        Cost21 = c.Double(nullable: false),
                        Cost22 = c.Double(nullable: false),
                        Cost23 = c.Double(nullable: false),
                        Cost24 = c.Double(nullable: false),
                        Cost25 = c.Double(nullable: false),
                        Cost26 = c.Double(nullable: false),
                        Cost27 = c.Double(nullable: false),
                        Cost28 = c.Double(nullable: false),
                        Cost29 = c.Double(nullable: false),
                        Cost30 = c.Double(nullable: false),
                        Cost31 = c.Double(nullable: false),
                        Cost32 = c.Double(nullable: false),
                        Cost33 = c.Double(nullable: false),
                        Cost34 = c.Double(nullable: false),
                        Cost35 = c.Double(nullable: false),
                        Cost36 = c.Double(nullable: false),
                        Cost37 = c.Double(nullable: false),
                        Cost38 = c.Double(nullable: false),
                        Cost39 = c.Double(nullable: false),
                        Cost40 = c.Double(nullable: false),
                        Cost41 = c.Double(nullable: false),
                        Cost42 = c.Double(nullable: false),
                        Cost43 = c.Double(nullable: false),
                        Cost44 = c.Double(nullable: false),
                        Cost45 = c.Double(nullable: false),
                        Cost46 = c.Double(nullable: false),
                        Cost47 = c.Double(nullable: false),
                        Cost48 = c.Double(nullable: false),
                        Cost49 = c.Double(nullable: false),
                        Cost50 = c.Double(nullable: false),
                        Cost51 = c.Double(nullable: false),
                        Cost52 = c.Double(nullable: false),
                        Cost53 = c.Double(nullable: false),
                        Cost54 = c.Double(nullable: false),
                        Cost55 = c.Double(nullable: false),
                        Cost56 = c.Double(nullable: false),
                        Cost57 = c.Double(nullable: false),
                        Cost58 = c.Double(nullable: false),
                        Cost59 = c.Double(nullable: false),
                        Cost60 = c.Double(nullable: false),
                        Cost61 = c.Double(nullable: false),
                        Cost62 = c.Double(nullable: false),
                        Cost63 = c.Double(nullable: false),
                        Cost64 = c.Double(nullable: false),
                        Cost65 = c.Double(nullable: false),
                        Cost66 = c.Double(nullable: false),
                        Cost67 = c.Double(nullable: false),
                        Cost68 = c.Double(nullable: false),
                        Cost69 = c.Double(nullable: false),
                        Cost70 = c.Double(nullable: false),
                        Cost71 = c.Double(nullable: false),
                        Cost72 = c.Double(nullable: false),
                        Cost73 = c.Double(nullable: false),
                        Cost74 = c.Double(nullable: false),
                        Cost75 = c.Double(nullable: false),
                        Cost76 = c.Double(nullable: false),
                        Cost77 = c.Double(nullable: false),
                        Cost78 = c.Double(nullable: false),
                        Cost79 = c.Double(nullable: false),
                        Cost80 = c.Double(nullable: false),
                        Cost81 = c.Double(nullable: false),
                        Cost82 = c.Double(nullable: false),
                        Cost83 = c.Double(nullable: false),
                        Cost84 = c.Double(nullable: false),
                        Cost85 = c.Double(nullable: false),
                        Cost86 = c.Double(nullable: false),
                        Cost87 = c.Double(nullable: false),
                        Cost88 = c.Double(nullable: false),
                        Cost89 = c.Double(nullable: false),
                        Cost90 = c.Double(nullable: false),
                        Cost91 = c.Double(nullable: false),
                        Cost92 = c.Double(nullable: false),
                        Cost93 = c.Double(nullable: false),
                        Cost94 = c.Double(nullable: false),
                        Cost95 = c.Double(nullable: false),
                        Cost96 = c.Double(nullable: false),
                        Cost97 = c.Double(nullable: false),
                        Cost98 = c.Double(nullable: false),
                        Cost99 = c.Double(nullable: false),
                        Cost100 = c.Double(nullable: false)
                    })
                .PrimaryKey(t => t.OnlineID, clustered: false);
            
        }
        
        /// <summary>
        /// Reverses Up when the database is rolled back below this migration. Since Up creates only
        /// this one table, undoing it takes a single step.
        /// </summary>
        public override void Down()
        {
            // Dropping the table deletes every row it holds along with its schema. Nothing is
            // copied out first, so rolling back and then reapplying this migration leaves an empty
            // table. The identity numbering also starts over from its seed.
            DropTable("dbo.tbl_OnlineEDI");
        }
    }
}
