// Stand-in for Microsoft SQL Server under the data layer's Entity Framework 6 model: registers the SQLite provider
// (System.Data.SQLite with System.Data.SQLite.EF6) in code. An application chooses it in its configuration:
// <entityFramework codeConfigurationType="SQLite.Stubs.SQLiteConfiguration, SQLite.Stubs">.
using System.Data.Common;
using System.Data.Entity;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Infrastructure;
using System.Data.SQLite;
using System.Data.SQLite.EF6;

namespace SQLite.Stubs
{
    /// <summary>Entity Framework's provider factory and provider services for the invariant name "System.Data.SQLite".</summary>
    public class SQLiteConfiguration : DbConfiguration
    {
        public const string ProviderInvariantName = "System.Data.SQLite";

        public SQLiteConfiguration()
        {
            SetProviderFactory(ProviderInvariantName, SQLiteFactory.Instance);
            SetProviderServices(ProviderInvariantName, (DbProviderServices)SQLiteProviderFactory.Instance.GetService(typeof(DbProviderServices)));
            SetProviderFactoryResolver(new SQLiteProviderFactoryResolver());
        }
    }

    /// <summary>Finds the factory of a connection; the netstandard SQLiteConnection reports none of its own.</summary>
    public class SQLiteProviderFactoryResolver : IDbProviderFactoryResolver
    {
        public DbProviderFactory ResolveProviderFactory(DbConnection connection)
        {
            if (connection is SQLiteConnection)
            {
                return SQLiteFactory.Instance;
            }
            return DbProviderFactories.GetFactory(connection);
        }
    }
}
