namespace Gartetix.GartetixX.Data.Online
{
    /// <summary>
    /// Opens the data model on a connection string given by the caller (the online database).
    /// </summary>
    public static class GartetixXDbConnector
    {
        /// <summary>
        /// Returns a new context on aConnectionString, which the caller owns and disposes. The
        /// string may also be of the form "name=X" to use connection string X of the configuration.
        /// </summary>
        public static Entities GetDefaultConnectionEntities(string aConnectionString)
        {
            return new Entities(aConnectionString);
        }
    }
}
