using System;
using System.Data;
using MySqlConnector;

namespace Encore.SqlServer.Contract
{
    /// <summary>
    /// A stored procedure call on MariaDB: "[rm].[X]" is called as rm.X.
    /// </summary>
    internal class SqlCommandWrapper : ISqlCommandWrapper
    {
        internal SqlCommandWrapper(string procedureName)
        {
            Command = new MySqlCommand(procedureName.Replace("[", string.Empty).Replace("]", string.Empty)) { CommandType = CommandType.StoredProcedure };
        }

        internal MySqlCommand Command { get; private set; }

        /// <summary>
        /// Adds an input parameter; an enum goes as its number, null as DBNull.
        /// </summary>
        public void AddInParameter(string name, SqlDbType type, object value)
        {
            Command.Parameters.AddWithValue(name, value is Enum ? Convert.ToInt32(value) : value ?? DBNull.Value);
        }

        /// <summary>
        /// Adds an output parameter of the matching MySQL type.
        /// </summary>
        public void AddOutParameter(string name, SqlDbType type)
        {
            Command.Parameters.Add(new MySqlParameter(name, ToMySqlDbType(type)) { Direction = ParameterDirection.Output });
        }

        /// <summary>
        /// The parameter's value.
        /// </summary>
        public object GetParameterValue(string name)
        {
            return Command.Parameters[name].Value;
        }

        /// <summary>
        /// Disposes the command.
        /// </summary>
        public void Dispose()
        {
            Command.Dispose();
        }

        private static MySqlDbType ToMySqlDbType(SqlDbType type)
        {
            switch (type)
            {
                case SqlDbType.Int:
                    return MySqlDbType.Int32;
                case SqlDbType.Bit:
                    return MySqlDbType.Bool;
                case SqlDbType.DateTime:
                    return MySqlDbType.DateTime;
                default:
                    return MySqlDbType.VarChar;
            }
        }
    }
}
