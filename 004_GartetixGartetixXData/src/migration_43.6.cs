namespace Gartetix.GartetixX.Data;

using System.Data.Entity.Migrations;
using System.Data.Entity.Migrations.Infrastructure;

[System.CodeDom.Compiler.GeneratedCodeAttribute("EntityFramework.Migrations", "6.4.4")]
public sealed partial class migration_43 : DbMigration, IMigrationMetadata
{
}
