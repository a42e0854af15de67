using System.Configuration;

namespace Gartetix.GartetixX.Coop
{
    /// <summary>
    /// Where the legacy template database is: its connection string and its database type code,
    /// both read from the application's configuration (appSettings "OldTemplateDatabaseConnectionString"
    /// and "OldTemplateDatabaseType"); null when not configured.
    /// </summary>
    public class Coop
    {
        public static Coop Instance { get; } = new Coop();

        public string OldTemplateDatabaseConnectionString => ConfigurationManager.AppSettings["OldTemplateDatabaseConnectionString"];

        public string OldTemplateDatabaseType => ConfigurationManager.AppSettings["OldTemplateDatabaseType"];
    }
}
