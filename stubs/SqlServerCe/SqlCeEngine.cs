// Stand-in for SQL Server Compact 4.0 (System.Data.SqlServerCe): the database file is an SQLite database, made through Mono.Data.Sqlite.
using System.IO;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    /// <summary>
    /// Creates the database file named by the Data Source of a connection string.
    /// </summary>
    public sealed class SqlCeEngine : IDisposable
    {
        private readonly string connectionString;

        /// <summary>
        /// Makes an engine for the database of the given connection string.
        /// </summary>
        /// <param name="connectionString">Connection string with the Data Source of the database file.</param>
        public SqlCeEngine(string connectionString)
        {
            this.connectionString = connectionString;
        }

        /// <summary>
        /// Creates a new, empty database file. An existing file is not overwritten.
        /// </summary>
        public void CreateDatabase()
        {
            string path = SqlCeConnection.GetDataSource(connectionString);

            if (File.Exists(path))
            {
                throw new IOException("The database file already exists: " + path);
            }

            SqliteConnection.CreateFile(path);
        }

        /// <summary>
        /// The engine holds no resources.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
