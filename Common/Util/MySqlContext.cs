/*
 * Owns one MySQL connection, opened in the constructor and closed in Dispose. Every command helper
 * passes that same open connection to MySqlHelper, so calls run on it in sequence and must come
 * before disposal.
 */
using MySql.Data.MySqlClient;
using System;
using System.Data;

namespace Common.Util
{
    public class MySqlContext : IDisposable
    {
        MySqlConnection _connection;
        public MySqlContext(string connectionString)
        {
            this._connection = new MySqlConnection(connectionString);
            _connection.Open();
        }

        public int ExecuteNonQuery(CommandType commandType, string commandText, params MySqlParameter[] parms)
        {
            return MySqlHelper.ExecuteNonQuery(this._connection, commandType, commandText, parms);
        }

        public T ExecuteScalar<T>(CommandType commandType, string commandText, params MySqlParameter[] parms)
        {
            object val = MySqlHelper.ExecuteScalar(this._connection, commandType, commandText, parms);
            // A null result gives default(T); any other value is converted with
            // Convert.ChangeType, for example a long count read as int.
            if (val != null)
            {
                return (T)Convert.ChangeType(val, typeof(T));
            }
            return default(T);
        }

        public void BatchUpdate(DataTable table)
        {
            MySqlHelper.BatchUpdate(_connection, table);
        }

        public int BulkInsert(DataTable table)
        {
            return MySqlHelper.BulkInsert(_connection, table);
        }

        public void Dispose()
        {
            this._connection.Close();
        }
    }
}
