/*
 * Builds the column definitions used by an Entity Framework migration. Each method takes the
 * ColumnBuilder that the migration API supplies and returns a ColumnModel describing one column,
 * without touching the database itself. The methods keep no state and do not call one another, so
 * they can be used in any order and any number of times. Their definitions follow a repeating
 * five-step pattern: a string of at most 4000 characters, a non-nullable int, a datetime, another
 * such string, then a datetime.
 */
using System;
using System.Data.Entity.Migrations;
using System.Data.Entity.Migrations.Builders;
using System.Data.Entity.Migrations.Infrastructure;
using System.Data.Entity.Migrations.Model;

namespace Gartetix.GartetixX.Data
{
    /// <summary>
    /// Entity Framework Migration
    /// </summary>
    public sealed partial class migration_43 : DbMigration, IMigrationMetadata
    {
        private sealed partial class ht
        {
            /// <summary>
            /// Only describes the column; the migration framework turns the returned model into
            /// schema changes when the migration's operations run.
            /// </summary>
            internal ColumnModel iac(ColumnBuilder c)
            {
                // 4000 is the declared maximum length, not a fixed width. Values longer than this
                // are rejected by the column, not trimmed by this code.
                // The first argument is the nullable flag. Passing null leaves nullability unset,
                // so the provider's default applies instead of an explicit NULL or NOT NULL. To
                // forbid nulls, pass false here.
                return c.String(null, maxLength: 4000);
            }

            /// <summary>
            /// Starts the second step of the repeating pattern, the only step that produces an
            /// integer column.
            /// </summary>
            internal ColumnModel iad(ColumnBuilder c)
            {
                // The positional false is the nullable flag, so the generated column carries an
                // explicit NOT NULL instead of being left to the provider's default.
                return c.Int(false);
            }

            internal ColumnModel iae(ColumnBuilder c)
            {
                // Called with no arguments, so nullability, precision and store type are all left
                // unset and the provider's defaults decide them. For example, this column is not
                // made NOT NULL the way the int columns are.
                return c.DateTime();
            }

            internal ColumnModel iaf(ColumnBuilder c)
            {
                // This has the same shape as iac but repeats the call rather than sharing a
                // helper. A change to the string length or nullability must therefore be made in
                // every string method that should change.
                return c.String(null, maxLength: 4000);
            }

            internal ColumnModel iag(ColumnBuilder c)
            {
                // This closes the first five-step group. The next method starts the same string,
                // int, datetime, string, datetime sequence again.
                return c.DateTime();
            }

            internal ColumnModel iah(ColumnBuilder c)
            {
                return c.String(null, maxLength: 4000);
            }

            internal ColumnModel iai(ColumnBuilder c)
            {
                return c.Int(false);
            }

            internal ColumnModel iaj(ColumnBuilder c)
            {
                return c.DateTime();
            }

            internal ColumnModel iak(ColumnBuilder c)
            {
                return c.String(null, maxLength: 4000);
            }

            internal ColumnModel ial(ColumnBuilder c)
            {
                return c.DateTime();
            }

            internal ColumnModel iam(ColumnBuilder c)
            {
                return c.String(null, maxLength: 4000);
            }

            internal ColumnModel ian(ColumnBuilder c)
            {
                return c.Int(false);
            }

            internal ColumnModel iao(ColumnBuilder c)
            {
                return c.DateTime();
            }

            internal ColumnModel iap(ColumnBuilder c)
            {
                return c.String(null, maxLength: 4000);
            }

            internal ColumnModel iaq(ColumnBuilder c)
            {
                return c.DateTime();
            }

            internal ColumnModel iar(ColumnBuilder c)
            {
                return c.String(null, maxLength: 4000);
            }

            internal ColumnModel ias(ColumnBuilder c)
            {
                // This and each other int method use the same explicit false, so all integer
                // columns built here reject nulls.
                return c.Int(false);
            }

            internal ColumnModel iat(ColumnBuilder c)
            {
                return c.DateTime();
            }

            internal ColumnModel iau(ColumnBuilder c)
            {
                return c.String(null, maxLength: 4000);
            }

            internal ColumnModel iav(ColumnBuilder c)
            {
                return c.DateTime();
            }

            internal ColumnModel iaw(ColumnBuilder c)
            {
                return c.String(null, maxLength: 4000);
            }

            internal ColumnModel iax(ColumnBuilder c)
            {
                return c.Int(false);
            }

            internal ColumnModel iay(ColumnBuilder c)
            {
                return c.DateTime();
            }

            internal ColumnModel iaz(ColumnBuilder c)
            {
                return c.String(null, maxLength: 4000);
            }

            internal ColumnModel iba(ColumnBuilder c)
            {
                // This closes a group that spans the alphabetical break from iaz to iba. The
                // pattern follows call position, not the letter prefix.
                return c.DateTime();
            }

            internal ColumnModel ibb(ColumnBuilder c)
            {
                return c.String(null, maxLength: 4000);
            }

            internal ColumnModel ibc(ColumnBuilder c)
            {
                return c.Int(false);
            }

            internal ColumnModel ibd(ColumnBuilder c)
            {
                return c.DateTime();
            }

            internal ColumnModel ibe(ColumnBuilder c)
            {
                return c.String(null, maxLength: 4000);
            }

            internal ColumnModel ibf(ColumnBuilder c)
            {
                return c.DateTime();
            }

            internal ColumnModel ibg(ColumnBuilder c)
            {
                return c.String(null, maxLength: 4000);
            }

            internal ColumnModel ibh(ColumnBuilder c)
            {
                // Changing false to true, or dropping the argument, changes whether the column is
                // created NOT NULL.
                return c.Int(false);
            }

            internal ColumnModel ibi(ColumnBuilder c)
            {
                return c.DateTime();
            }

            internal ColumnModel ibj(ColumnBuilder c)
            {
                return c.String(null, maxLength: 4000);
            }

            internal ColumnModel ibk(ColumnBuilder c)
            {
                return c.DateTime();
            }

            internal ColumnModel ibl(ColumnBuilder c)
            {
                return c.String(null, maxLength: 4000);
            }

            internal ColumnModel ibm(ColumnBuilder c)
            {
                return c.Int(false);
            }

            internal ColumnModel ibn(ColumnBuilder c)
            {
                return c.DateTime();
            }

            internal ColumnModel ibo(ColumnBuilder c)
            {
                return c.String(null, maxLength: 4000);
            }

            internal ColumnModel ibp(ColumnBuilder c)
            {
                // The column allows nulls or not by the provider's default, because no nullable
                // argument is passed.
                return c.DateTime();
            }

            internal ColumnModel ibq(ColumnBuilder c)
            {
                return c.String(null, maxLength: 4000);
            }

            internal ColumnModel ibr(ColumnBuilder c)
            {
                return c.Int(false);
            }

            internal ColumnModel ibs(ColumnBuilder c)
            {
                return c.DateTime();
            }

            internal ColumnModel ibt(ColumnBuilder c)
            {
                // The 4000 limit goes into the column model's MaxLength, which the provider uses
                // to choose the column's declared size.
                return c.String(null, maxLength: 4000);
            }

            internal ColumnModel ibu(ColumnBuilder c)
            {
                // This is the last datetime in the final group. It is built the same way as the
                // others, with every option left unset.
                return c.DateTime();
            }
        }
    }
}
