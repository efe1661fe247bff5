using System.Data;
using Encore.Utilities;
using MySqlConnector;

namespace Encore.SqlServer.Contract
{
    /// <summary>
    /// Runs stored procedures on the Encore database. Every call opens its own pooled connection
    /// and closes it when done (a reader closes it when disposed), so nothing leaks when a caller
    /// never calls Disconnect.
    /// </summary>
    public class EncoreDatabase
    {
        private const string _defaultConnectionString = "Server=/run/mysqld/mysqld.sock;Protocol=Unix;User ID=root;Database=dbo";

        /// <summary>
        /// The EncoreConnectionString setting, else the local database.
        /// </summary>
        public static string ConnectionString
        {
            get { return Config.GetString("EncoreConnectionString", _defaultConnectionString); }
        }

        /// <summary>
        /// A new call of the stored procedure.
        /// </summary>
        public ISqlCommandWrapper CreateCommand(string procedureName)
        {
            return new SqlCommandWrapper(procedureName);
        }

        /// <summary>
        /// Runs the call and returns every result table.
        /// </summary>
        public DataSet GetDataSet(ISqlCommandWrapper command)
        {
            var dataSet = new DataSet();
            using (var connection = Open(command))
            using (var adapter = new MySqlDataAdapter(Command(command)))
            {
                adapter.Fill(dataSet);
            }
            return dataSet;
        }

        /// <summary>
        /// Runs the call and returns its first result table.
        /// </summary>
        public DataTable GetDataTable(ISqlCommandWrapper command)
        {
            var dataTable = new DataTable();
            using (var connection = Open(command))
            using (var adapter = new MySqlDataAdapter(Command(command)))
            {
                adapter.Fill(dataTable);
            }
            return dataTable;
        }

        /// <summary>
        /// Runs the call and returns a reader that closes the connection when disposed.
        /// </summary>
        public IDataReader GetDataReader(ISqlCommandWrapper command)
        {
            Open(command);
            return Command(command).ExecuteReader(CommandBehavior.CloseConnection);
        }

        /// <summary>
        /// Runs the call and returns the first column of the first row.
        /// </summary>
        public object ExecuteScalar(ISqlCommandWrapper command)
        {
            using (var connection = Open(command))
            {
                return Command(command).ExecuteScalar();
            }
        }

        /// <summary>
        /// Runs the call and returns the number of rows affected.
        /// </summary>
        public int ExecuteNonQuery(ISqlCommandWrapper command)
        {
            using (var connection = Open(command))
            {
                return Command(command).ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Nothing stays open between calls, so there is nothing to close.
        /// </summary>
        public void Disconnect()
        {
        }

        private static MySqlCommand Command(ISqlCommandWrapper command)
        {
            return ((SqlCommandWrapper)command).Command;
        }

        private static MySqlConnection Open(ISqlCommandWrapper command)
        {
            var connection = new MySqlConnection(ConnectionString);
            connection.Open();
            Command(command).Connection = connection;
            return connection;
        }
    }
}
