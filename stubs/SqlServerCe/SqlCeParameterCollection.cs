// Stand-in for SQL Server Compact 4.0 (System.Data.SqlServerCe): the parameters of a command, handed on to SQLite.
using System.Collections.Generic;

namespace System.Data.SqlServerCe
{
    /// <summary>
    /// The parameters of a command.
    /// </summary>
    public sealed class SqlCeParameterCollection
    {
        /// <summary>
        /// The parameters in the order they were added.
        /// </summary>
        internal List<SqlCeParameter> Items { get; } = new List<SqlCeParameter>();

        /// <summary>
        /// Adds a parameter with a name and an SQL type.
        /// </summary>
        /// <param name="parameterName">Name as written in the SQL text, e.g. @Name.</param>
        /// <param name="type">SQL type of the value.</param>
        /// <returns>The new parameter, whose Value is to be set.</returns>
        public SqlCeParameter Add(string parameterName, SqlDbType type)
        {
            SqlCeParameter parameter = new SqlCeParameter(parameterName, type);
            Items.Add(parameter);
            return parameter;
        }
    }
}
