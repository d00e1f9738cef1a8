using System;
using System.Data;
using System.Data.SqlClient;

namespace DigPilot.DatabaseOperationsDigPilotCloud
{
    /// <summary>
    /// Operations that belong to no particular kind of record.
    /// </summary>
    public static class GeneralOperations
    {
        /// <summary>
        /// The UTC time of the database server, so that times stored by different computers agree.
        /// </summary>
        public static DateTime GetSystemUTCTime()
        {
            using (SqlConnection connection = new SqlConnection(RemoteDatabaseStrings.ConnectionStringDigPilotOfficeDatabase))
            using (SqlCommand command = new SqlCommand("SELECT GETUTCDATE()", connection))
            {
                connection.Open();
                return DateTime.SpecifyKind((DateTime)command.ExecuteScalar(), DateTimeKind.Utc);
            }
        }

        /// <summary>
        /// Opens a connection that a caller handed over closed.
        /// </summary>
        internal static void OpenIfClosed(SqlConnection connection)
        {
            if (connection.State == ConnectionState.Closed)
            {
                connection.Open();
            }
        }
    }
}
