// Stand-in for SQL Server Compact 4.0 (System.Data.SqlServerCe): a connection to the SQLite database file named by the Data Source, through Mono.Data.Sqlite.
using System.Collections.Generic;
using System.Data.Common;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    /// <summary>
    /// An open connection to a database file.
    /// </summary>
    public sealed class SqlCeConnection : IDisposable
    {
        private readonly string connectionString;

        private readonly List<SqlCeDataReader> openReaders = new List<SqlCeDataReader>();

        /// <summary>
        /// Makes a connection to the database of the given connection string.
        /// </summary>
        /// <param name="connectionString">Connection string with the Data Source of the database file.</param>
        public SqlCeConnection(string connectionString)
        {
            this.connectionString = connectionString;
        }

        /// <summary>
        /// The SQLite connection while the connection is open, else null.
        /// </summary>
        internal SqliteConnection SqliteConnection { get; private set; }

        /// <summary>
        /// Opens the database file, which must exist.
        /// </summary>
        public void Open()
        {
            SqliteConnectionStringBuilder builder = new SqliteConnectionStringBuilder();
            builder.DataSource = GetDataSource(connectionString);
            builder.FailIfMissing = true;

            SqliteConnection = new SqliteConnection(builder.ConnectionString);
            SqliteConnection.Open();
        }

        /// <summary>
        /// Closes the readers still open on the connection and then the connection. Closing a closed connection does nothing.
        /// </summary>
        public void Close()
        {
            foreach (SqlCeDataReader reader in openReaders.ToArray())
            {
                reader.Close();
            }

            if (SqliteConnection != null)
            {
                SqliteConnection.Close();
                SqliteConnection.Dispose();
                SqliteConnection = null;
            }
        }

        /// <summary>
        /// Closes the connection.
        /// </summary>
        public void Dispose()
        {
            Close();
        }

        /// <summary>
        /// Keeps a reader opened on this connection until it is closed.
        /// </summary>
        internal void ReaderOpened(SqlCeDataReader reader)
        {
            openReaders.Add(reader);
        }

        /// <summary>
        /// Forgets a reader that has been closed.
        /// </summary>
        internal void ReaderClosed(SqlCeDataReader reader)
        {
            openReaders.Remove(reader);
        }

        /// <summary>
        /// The path of the database file: the Data Source of a connection string.
        /// </summary>
        internal static string GetDataSource(string connectionString)
        {
            DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
            builder.ConnectionString = connectionString;

            object dataSource;
            if (!builder.TryGetValue("Data Source", out dataSource))
            {
                throw new ArgumentException("The connection string has no Data Source.");
            }

            return (string)dataSource;
        }
    }
}
