// Stand-in for SQL Server Compact 4.0 (System.Data.SqlServerCe): one parameter of a command, handed on to SQLite.
namespace System.Data.SqlServerCe
{
    /// <summary>
    /// A named, typed value for a command.
    /// </summary>
    public sealed class SqlCeParameter
    {
        /// <summary>
        /// Makes a parameter with a name and an SQL type.
        /// </summary>
        internal SqlCeParameter(string parameterName, SqlDbType type)
        {
            ParameterName = parameterName;
            DbType = ToDbType(type);
        }

        /// <summary>
        /// Name as written in the SQL text.
        /// </summary>
        internal string ParameterName { get; }

        /// <summary>
        /// The type that SQLite binds the value as.
        /// </summary>
        internal DbType DbType { get; }

        /// <summary>
        /// The value.
        /// </summary>
        public object Value { get; set; }

        /// <summary>
        /// The binding type of the SQL types that the program uses.
        /// </summary>
        private static DbType ToDbType(SqlDbType type)
        {
            switch (type)
            {
                case SqlDbType.NVarChar:
                    return DbType.String;
                case SqlDbType.Bit:
                    return DbType.Boolean;
                case SqlDbType.DateTime:
                    return DbType.DateTime;
                default:
                    throw new NotSupportedException("SQL type not supported by the stand-in: " + type);
            }
        }
    }
}
