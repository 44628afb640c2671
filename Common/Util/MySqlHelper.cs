/*
 * ADO.NET helpers working on a connection the caller owns; none of them opens, closes or disposes
 * it. The Execute methods build a command through CreateCommand and dispose it after one call.
 * BatchUpdate writes a DataTable's pending changes back, and BulkInsert sends every row as one
 * multi-row INSERT into the table of the same name.
 */
using System.Data;
using System.Linq;
using MySql.Data.MySqlClient;

namespace Common.Util
{
    /// <summary>
    /// MySqlContext使用的数据库操作:在给定连接上执行命令、按DataTable更新或批量插入
    /// </summary>
    public static class MySqlHelper
    {
        public static int ExecuteNonQuery(MySqlConnection connection, CommandType commandType, string commandText, params MySqlParameter[] parms)
        {
            using (MySqlCommand command = CreateCommand(connection, commandType, commandText, parms))
            {
                return command.ExecuteNonQuery();
            }
        }

        public static object ExecuteScalar(MySqlConnection connection, CommandType commandType, string commandText, params MySqlParameter[] parms)
        {
            using (MySqlCommand command = CreateCommand(connection, commandType, commandText, parms))
            {
                object val = command.ExecuteScalar();
                // ExecuteScalar gives null for no rows, and this check maps SQL NULL to null as
                // well, so callers see one value for both.
                return val == System.DBNull.Value ? null : val;
            }
        }

        /// <summary>
        /// 按表名与主键把DataTable中的变更(增删改)写回数据库
        /// </summary>
        public static void BatchUpdate(MySqlConnection connection, DataTable table)
        {
            // The SELECT only supplies the schema; the builder generates the INSERT, UPDATE and
            // DELETE that Update runs per Added, Modified or Deleted row, and UPDATE and DELETE
            // need a primary key.
            using (MySqlDataAdapter adapter = new MySqlDataAdapter("SELECT * FROM `" + table.TableName + "`", connection))
            using (new MySqlCommandBuilder(adapter))
            {
                adapter.Update(table);
            }
        }

        /// <summary>
        /// 把DataTable的全部行插入同名表,返回插入行数
        /// </summary>
        public static int BulkInsert(MySqlConnection connection, DataTable table)
        {
            // Without rows the statement would end in an empty VALUES list, so return before
            // touching the database.
            if (table.Rows.Count == 0)
            {
                return 0;
            }
            string columns = string.Join(",", table.Columns.Cast<DataColumn>().Select(c => "`" + c.ColumnName + "`"));
            using (MySqlCommand command = new MySqlCommand { Connection = connection })
            {
                // Two rows of three columns give VALUES (@p0_0,@p0_1,@p0_2),(@p1_0,@p1_1,@p1_2).
                // Parameters are added while the lambdas run, so ToList must execute before the
                // command runs.
                var rows = table.Rows.Cast<DataRow>().Select((row, r) => "(" + string.Join(",", table.Columns.Cast<DataColumn>().Select((c, i) =>
                {
                    command.Parameters.AddWithValue("@p" + r + "_" + i, row[c]);
                    return "@p" + r + "_" + i;
                })) + ")").ToList();
                command.CommandText = "INSERT INTO `" + table.TableName + "` (" + columns + ") VALUES " + string.Join(",", rows);
                return command.ExecuteNonQuery();
            }
        }

        private static MySqlCommand CreateCommand(MySqlConnection connection, CommandType commandType, string commandText, MySqlParameter[] parms)
        {
            MySqlCommand command = new MySqlCommand(commandText, connection) { CommandType = commandType };
            if (parms != null)
            {
                command.Parameters.AddRange(parms);
            }
            return command;
        }
    }
}
