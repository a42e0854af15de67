/*
 * An Entity Framework migration that renames the table tbl_wetpipeavailline to
 * tbl_wetpipepressableavailline, along with its six companion tables ending in _tr_ib, _tr_ub or
 * _tr_ob plus _work or _auth. It also renames one index on the main table and changes the _tr_id
 * column of each companion table to tr_id. Down undoes the same steps in reverse order, so the
 * schema returns to its earlier names.
 */
namespace Gartetix.GartetixX.Data
{
    using System.Data.Entity.Migrations;
    
    public partial class migration_43_2 : DbMigration
    {
        /// <summary>
        /// The table renames must run first, because the index and column renames after them refer
        /// to the tables by their new names. Only the source name carries the dbo prefix, since
        /// RenameTable keeps the table's schema.
        /// </summary>
        public override void Up()
        {
            RenameTable(name: "dbo.tbl_wetpipeavailline", newName: "tbl_wetpipepressableavailline");
            // Each companion table follows one pattern: the main table name, then _tr_ with ib, ub
            // or ob, then work or auth.
            RenameTable(name: "dbo.tbl_wetpipeavailline_tr_ib_work", newName: "tbl_wetpipepressableavailline_tr_ib_work");
            RenameTable(name: "dbo.tbl_wetpipeavailline_tr_ib_auth", newName: "tbl_wetpipepressableavailline_tr_ib_auth");
            RenameTable(name: "dbo.tbl_wetpipeavailline_tr_ub_work", newName: "tbl_wetpipepressableavailline_tr_ub_work");
            RenameTable(name: "dbo.tbl_wetpipeavailline_tr_ub_auth", newName: "tbl_wetpipepressableavailline_tr_ub_auth");
            RenameTable(name: "dbo.tbl_wetpipeavailline_tr_ob_work", newName: "tbl_wetpipepressableavailline_tr_ob_work");
            RenameTable(name: "dbo.tbl_wetpipeavailline_tr_ob_auth", newName: "tbl_wetpipepressableavailline_tr_ob_auth");
            // The index keeps the same columns; only its name changes, to one that includes a
            // prefix for the renamed table.
            RenameIndex(table: "dbo.tbl_wetpipepressableavailline", name: "IX_PP/RC", newName: "IX_WPPAL/PP/RC");
            // The same column rename repeats for all six companion tables.
            RenameColumn(table: "dbo.tbl_wetpipepressableavailline_tr_ib_work", name: "_tr_id", newName: "tr_id");
            RenameColumn(table: "dbo.tbl_wetpipepressableavailline_tr_ib_auth", name: "_tr_id", newName: "tr_id");
            RenameColumn(table: "dbo.tbl_wetpipepressableavailline_tr_ub_work", name: "_tr_id", newName: "tr_id");
            RenameColumn(table: "dbo.tbl_wetpipepressableavailline_tr_ub_auth", name: "_tr_id", newName: "tr_id");
            RenameColumn(table: "dbo.tbl_wetpipepressableavailline_tr_ob_work", name: "_tr_id", newName: "tr_id");
            RenameColumn(table: "dbo.tbl_wetpipepressableavailline_tr_ob_auth", name: "_tr_id", newName: "tr_id");
        }
        
        /// <summary>
        /// Columns and the index are renamed back while the tables still have their new names, and
        /// only then are the tables renamed.
        /// </summary>
        public override void Down()
        {
            RenameColumn(table: "dbo.tbl_wetpipepressableavailline_tr_ob_auth", name: "tr_id", newName: "_tr_id");
            RenameColumn(table: "dbo.tbl_wetpipepressableavailline_tr_ob_work", name: "tr_id", newName: "_tr_id");
            RenameColumn(table: "dbo.tbl_wetpipepressableavailline_tr_ub_auth", name: "tr_id", newName: "_tr_id");
            RenameColumn(table: "dbo.tbl_wetpipepressableavailline_tr_ub_work", name: "tr_id", newName: "_tr_id");
            RenameColumn(table: "dbo.tbl_wetpipepressableavailline_tr_ib_auth", name: "tr_id", newName: "_tr_id");
            RenameColumn(table: "dbo.tbl_wetpipepressableavailline_tr_ib_work", name: "tr_id", newName: "_tr_id");
            RenameIndex(table: "dbo.tbl_wetpipepressableavailline", name: "IX_WPPAL/PP/RC", newName: "IX_PP/RC");
            RenameTable(name: "dbo.tbl_wetpipepressableavailline_tr_ob_auth", newName: "tbl_wetpipeavailline_tr_ob_auth");
            RenameTable(name: "dbo.tbl_wetpipepressableavailline_tr_ob_work", newName: "tbl_wetpipeavailline_tr_ob_work");
            RenameTable(name: "dbo.tbl_wetpipepressableavailline_tr_ub_auth", newName: "tbl_wetpipeavailline_tr_ub_auth");
            RenameTable(name: "dbo.tbl_wetpipepressableavailline_tr_ub_work", newName: "tbl_wetpipeavailline_tr_ub_work");
            RenameTable(name: "dbo.tbl_wetpipepressableavailline_tr_ib_auth", newName: "tbl_wetpipeavailline_tr_ib_auth");
            RenameTable(name: "dbo.tbl_wetpipepressableavailline_tr_ib_work", newName: "tbl_wetpipeavailline_tr_ib_work");
            // The main table is restored last, mirroring the first step of Up.
            RenameTable(name: "dbo.tbl_wetpipepressableavailline", newName: "tbl_wetpipeavailline");
        }
    }
}
