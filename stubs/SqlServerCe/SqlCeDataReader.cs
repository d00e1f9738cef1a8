// Stand-in for SQL Server Compact 4.0 (System.Data.SqlServerCe): reads the rows of a command from SQLite through Mono.Data.Sqlite.
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    /// <summary>
    /// Reads the rows that a command returns, forward only.
    /// </summary>
    public sealed class SqlCeDataReader
    {
        private readonly SqlCeConnection connection;

        private readonly SqliteCommand command;

        private readonly SqliteDataReader reader;

        /// <summary>
        /// Makes a reader over the rows of an SQLite command; the connection keeps it until it is closed.
        /// </summary>
        internal SqlCeDataReader(SqlCeConnection connection, SqliteCommand command, SqliteDataReader reader)
        {
            this.connection = connection;
            this.command = command;
            this.reader = reader;
            connection.ReaderOpened(this);
        }

        /// <summary>
        /// Moves to the next row.
        /// </summary>
        /// <returns>TRUE if there is a row, else FALSE.</returns>
        public bool Read()
        {
            return reader.Read();
        }

        /// <summary>
        /// Closes the reader.
        /// </summary>
        public void Close()
        {
            if (!reader.IsClosed)
            {
                reader.Close();
                command.Dispose();
                connection.ReaderClosed(this);
            }
        }

        /// <summary>
        /// Whether a column of the current row is NULL.
        /// </summary>
        public bool IsDBNull(int i)
        {
            return reader.IsDBNull(i);
        }

        /// <summary>
        /// A column of the current row as a string.
        /// </summary>
        public string GetString(int i)
        {
            return reader.GetString(i);
        }

        /// <summary>
        /// A column of the current row as a bool.
        /// </summary>
        public bool GetBoolean(int i)
        {
            return reader.GetBoolean(i);
        }

        /// <summary>
        /// A column of the current row as a DateTime.
        /// </summary>
        public DateTime GetDateTime(int i)
        {
            return reader.GetDateTime(i);
        }
    }
}
