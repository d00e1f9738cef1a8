// Stand-in for SQL Server Compact 4.0 (System.Data.SqlServerCe): runs SQL Server Compact SQL on SQLite through Mono.Data.Sqlite,
// translating the few constructs that SQLite writes otherwise.
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    /// <summary>
    /// An SQL statement with its parameters, run on a connection.
    /// </summary>
    public sealed class SqlCeCommand : IDisposable
    {
        private static readonly Regex InformationSchemaTables = new Regex(@"\bINFORMATION_SCHEMA\.TABLES\b", RegexOptions.IgnoreCase);

        private static readonly Regex IdentityPrimaryKey = new Regex(@"\bint\s+IDENTITY\s*\(\s*1\s*,\s*1\s*\)\s+PRIMARY\s+KEY\b", RegexOptions.IgnoreCase);

        /// <summary>
        /// Makes a command with the given SQL text.
        /// </summary>
        /// <param name="commandText">SQL text.</param>
        public SqlCeCommand(string commandText)
        {
            CommandText = commandText;
            CommandType = CommandType.Text;
            Parameters = new SqlCeParameterCollection();
        }

        /// <summary>
        /// Makes a command with the given SQL text on a connection.
        /// </summary>
        /// <param name="commandText">SQL text.</param>
        /// <param name="connection">Connection to run it on.</param>
        public SqlCeCommand(string commandText, SqlCeConnection connection) : this(commandText)
        {
            Connection = connection;
        }

        /// <summary>
        /// The SQL text.
        /// </summary>
        public string CommandText { get; set; }

        /// <summary>
        /// How the command text is read; only Text is run.
        /// </summary>
        public CommandType CommandType { get; set; }

        /// <summary>
        /// The connection the command runs on.
        /// </summary>
        public SqlCeConnection Connection { get; set; }

        /// <summary>
        /// The parameters of the SQL text.
        /// </summary>
        public SqlCeParameterCollection Parameters { get; set; }

        /// <summary>
        /// Runs the command and returns the number of rows changed.
        /// </summary>
        /// <returns>Rows changed.</returns>
        public int ExecuteNonQuery()
        {
            using (SqliteCommand command = CreateSqliteCommand())
            {
                return command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Runs the command and returns a reader over its rows. The reader stays open until it or the connection is closed.
        /// </summary>
        /// <returns>Reader over the rows.</returns>
        public SqlCeDataReader ExecuteReader()
        {
            SqliteCommand command = CreateSqliteCommand();
            return new SqlCeDataReader(Connection, command, command.ExecuteReader());
        }

        /// <summary>
        /// The command holds no resources; its readers belong to the connection.
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// A new SQLite command with the translated SQL text and the parameters.
        /// </summary>
        private SqliteCommand CreateSqliteCommand()
        {
            if (CommandType != CommandType.Text)
            {
                throw new NotSupportedException("Only CommandType.Text is supported.");
            }

            if (Connection == null || Connection.SqliteConnection == null)
            {
                throw new InvalidOperationException("The command needs an open connection.");
            }

            SqliteCommand command = new SqliteCommand(ToSqlite(CommandText), Connection.SqliteConnection);

            foreach (SqlCeParameter parameter in Parameters.Items)
            {
                SqliteParameter sqliteParameter = new SqliteParameter(parameter.ParameterName, parameter.DbType);
                sqliteParameter.Value = parameter.Value ?? DBNull.Value;
                command.Parameters.Add(sqliteParameter);
            }

            return command;
        }

        /// <summary>
        /// Rewrites the SQL Server Compact constructs that SQLite writes otherwise: the INFORMATION_SCHEMA.TABLES view
        /// and an int IDENTITY(1,1) primary key.
        /// </summary>
        private static string ToSqlite(string commandText)
        {
            string text = InformationSchemaTables.Replace(commandText, "(SELECT name AS TABLE_NAME FROM sqlite_master WHERE type = 'table')");
            return IdentityPrimaryKey.Replace(text, "INTEGER PRIMARY KEY");
        }
    }
}
