using System.Data.SqlClient;
using ObsaLin.Controls;

namespace DigPilot.DatabaseOperationsDigPilotCloud
{
    /// <summary>
    /// Tells the user about a failed database operation.
    /// </summary>
    public static class DatabaseExceptionHandling
    {
        /// <summary>
        /// Shows what failed, with the SQL Server error number, and returns; the caller goes on.
        /// </summary>
        public static void HandleSqlException(SqlException exception)
        {
            using (MessageBoxDP messageBox = new MessageBoxDP(exception.Number + ": " + exception.Message, MessageBoxDP.MessageBoxDPButtons.OK))
            {
                messageBox.ShowDialog();
            }
        }
    }
}
