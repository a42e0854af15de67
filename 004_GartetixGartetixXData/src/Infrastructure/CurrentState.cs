using System.Configuration;
using System.Threading;
using Gartetix.GartetixX.Log;

namespace Gartetix.GartetixX.Data
{
    /// <summary>
    /// Opens the data model on the connection string "Entities" of the application's
    /// configuration (connectionStrings section; its providerName chooses the database).
    /// </summary>
    public static class CurrentState
    {
        private const string ConnectionStringName = "Entities";
        private static readonly object _lock = new object();
        private static Entities _globalContext;

        /// <summary>
        /// Guards the use of GlobalContext: one user at a time.
        /// </summary>
        public static SemaphoreSlim GlobalContextThrottler { get; } = new SemaphoreSlim(1, 1);

        /// <summary>
        /// The context shared by the whole application, opened on first use.
        /// </summary>
        public static Entities GlobalContext => GetDefaultDataStore(false);

        /// <summary>
        /// Returns a new context that the caller owns and disposes, or null when the configuration
        /// has no connection string "Entities". With aLogSql the context writes its SQL to the
        /// log at level Debug.
        /// </summary>
        public static Entities GetDefaultEntities(bool aLogSql)
        {
            if (ConfigurationManager.ConnectionStrings[ConnectionStringName] == null)
            {
                ErrorLogger.StaticLogger.Log(ErrorLogLevel.Error, "CurrentState.GetDefaultEntities",
                    $"The configuration has no connection string named {ConnectionStringName}.");
                return null;
            }

            var lEntities = new Entities("name=" + ConnectionStringName);
            if (aLogSql)
            {
                lEntities.Database.Log = s => ErrorLogger.StaticLogger.Log(ErrorLogLevel.Debug, "Entities", s);
            }
            return lEntities;
        }

        /// <summary>
        /// Returns the application's shared context (the default data store), opening it on the
        /// first call; null when no connection string is configured.
        /// </summary>
        public static Entities GetDefaultDataStore(bool aLogSql)
        {
            lock (_lock)
            {
                if (_globalContext == null)
                {
                    _globalContext = GetDefaultEntities(aLogSql);
                }
                return _globalContext;
            }
        }
    }
}
