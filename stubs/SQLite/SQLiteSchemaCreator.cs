// Stand-in for the SQL Server database of the data layer: SQLite's Entity Framework provider creates no tables, so this
// creates them in the SQLite file from the store model of the context itself (tables, columns with the provider's
// SQLite types, primary keys, autoincrement identity keys, foreign keys), so schema and model can't drift apart.
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.Core.Metadata.Edm;
using System.Data.Entity.Infrastructure;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace SQLite.Stubs
{
    public static class SQLiteSchemaCreator
    {
        /// <summary>Creates every table of the context's model in the database of its connection (opening an SQLite
        /// connection creates the file).</summary>
        public static void CreateDatabase(DbContext context)
        {
            var connection = context.Database.Connection;
            connection.Open();
            try
            {
                using (var transaction = connection.BeginTransaction())
                {
                    foreach (string statement in GetSchemaStatements(context))
                    {
                        using (var command = connection.CreateCommand())
                        {
                            command.Transaction = transaction;
                            command.CommandText = statement;
                            command.ExecuteNonQuery();
                        }
                    }
                    transaction.Commit();
                }
            }
            finally
            {
                connection.Close();
            }
        }

        /// <summary>One CREATE TABLE statement for each table of the context's store model.</summary>
        public static IEnumerable<string> GetSchemaStatements(DbContext context)
        {
            EntityContainer container = ReadStoreModel(context).GetItems<EntityContainer>().Single();
            var associationSets = container.BaseEntitySets.OfType<AssociationSet>().ToList();
            foreach (EntitySet entitySet in container.BaseEntitySets.OfType<EntitySet>())
            {
                EntityType entityType = entitySet.ElementType;
                var keyNames = entityType.KeyMembers.Select(member => member.Name).ToList();
                var lines = new List<string>();
                foreach (EdmProperty property in entityType.Properties)
                {
                    if (keyNames.Count == 1 && keyNames[0] == property.Name && property.StoreGeneratedPattern == StoreGeneratedPattern.Identity)
                    {
                        // SQLite numbers a row by itself only in a column declared exactly so
                        lines.Add(Quote(property.Name) + " INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT");
                        continue;
                    }
                    lines.Add(Quote(property.Name) + " " + property.TypeUsage.EdmType.Name + (property.Nullable ? " NULL" : " NOT NULL"));
                }
                if (!lines.Any(line => line.EndsWith(" AUTOINCREMENT")))
                {
                    lines.Add("PRIMARY KEY (" + string.Join(", ", keyNames.Select(Quote)) + ")");
                }
                foreach (AssociationSet associationSet in associationSets)
                {
                    ReferentialConstraint constraint = associationSet.ElementType.ReferentialConstraints.Single();
                    if (associationSet.AssociationSetEnds[constraint.ToRole.Name].EntitySet != entitySet)
                    {
                        continue;
                    }
                    EntitySet principalSet = associationSet.AssociationSetEnds[constraint.FromRole.Name].EntitySet;
                    lines.Add("FOREIGN KEY (" + string.Join(", ", constraint.ToProperties.Select(property => Quote(property.Name))) + ") REFERENCES "
                        + Quote(TableName(principalSet)) + " (" + string.Join(", ", constraint.FromProperties.Select(property => Quote(property.Name))) + ")"
                        + (constraint.FromRole.DeleteBehavior == OperationAction.Cascade ? " ON DELETE CASCADE" : ""));
                }
                var statement = new StringBuilder("CREATE TABLE " + Quote(TableName(entitySet)) + " (\n    ");
                statement.Append(string.Join(",\n    ", lines)).Append("\n)");
                yield return statement.ToString();
            }
        }

        /// <summary>The store (SSDL) part of the context's model, as Entity Framework writes it; reading it runs no
        /// database initializer.</summary>
        private static StoreItemCollection ReadStoreModel(DbContext context)
        {
            var document = new XDocument();
            using (var writer = document.CreateWriter())
            {
                EdmxWriter.WriteEdmx(context, writer);
            }
            XNamespace edmx = "http://schemas.microsoft.com/ado/2009/11/edmx";
            XElement schema = document.Descendants(edmx + "StorageModels").Single().Elements().Single();
            using (var reader = schema.CreateReader())
            {
                return new StoreItemCollection(new[] { reader });
            }
        }

        private static string TableName(EntitySet entitySet)
        {
            return entitySet.Table ?? entitySet.Name;
        }

        private static string Quote(string name)
        {
            return "\"" + name.Replace("\"", "\"\"") + "\"";
        }
    }
}
