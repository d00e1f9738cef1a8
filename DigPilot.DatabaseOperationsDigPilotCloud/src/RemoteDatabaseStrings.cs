using System.Configuration;

namespace DigPilot.DatabaseOperationsDigPilotCloud
{
    /// <summary>
    /// Where the cloud database is found.
    /// </summary>
    public static class RemoteDatabaseStrings
    {
        private const string ConnectionStringName = "DigPilotOfficeDatabase";

        private static string connectionStringDigPilotOfficeDatabase;

        /// <summary>
        /// The connection string of the cloud database, taken from the connection string named
        /// DigPilotOfficeDatabase in the program's config file unless it has been set.
        /// </summary>
        public static string ConnectionStringDigPilotOfficeDatabase
        {
            get
            {
                if (connectionStringDigPilotOfficeDatabase == null)
                {
                    ConnectionStringSettings setting = ConfigurationManager.ConnectionStrings[ConnectionStringName];
                    connectionStringDigPilotOfficeDatabase = setting == null ? string.Empty : setting.ConnectionString;
                }
                return connectionStringDigPilotOfficeDatabase;
            }
            set { connectionStringDigPilotOfficeDatabase = value; }
        }
    }
}
