/*
 * Runs one SQL command per call against a DbSession. ToScalar, ToDataTable and ExecuteNonQuery all
 * go through Execute. Execute opens a new connection from the session, builds a command from the
 * current CommandType, CommandText and collected parameters, runs it, and then disposes both.
 * Parameters stay until ClearParameter is called, so a caller that reuses one helper for a second
 * statement must clear them first. CommandType starts as Text.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;

namespace Zenrolor.Codd.Session
{
    /// <summary>
    /// 数据库交互类：每次执行打开连接，带参数执行命令后关闭
    /// </summary>
    public class DbHelper
    {
        /// <summary>
        /// An ordered list rather than a dictionary, so adding the same name twice sends two
        /// parameters, in the order they were added.
        /// </summary>
        private readonly List<KeyValuePair<string, object>> _parameters = new List<KeyValuePair<string, object>>();

        public DbHelper(DbSession session)
        {
            DbSession = session;
            CommandType = CommandType.Text;
        }

        public DbSession DbSession { get; private set; }

        public CommandType CommandType { get; set; }

        public string CommandText { get; set; }

        public void ClearParameter()
        {
            _parameters.Clear();
        }

        public void AddParameter(string name, object value)
        {
            _parameters.Add(new KeyValuePair<string, object>(name, value));
        }

        public object ToScalar()
        {
            return Execute(command => command.ExecuteScalar());
        }

        public DataTable ToDataTable()
        {
            return Execute(command =>
            {
                DataTable table = new DataTable();
                using (DbDataReader reader = command.ExecuteReader())
                {
                    // Load reads every row before the reader is disposed, so the table stays
                    // usable after the connection closes.
                    table.Load(reader);
                }
                return table;
            });
        }

        public int ExecuteNonQuery()
        {
            return Execute(command => command.ExecuteNonQuery());
        }

        private T Execute<T>(Func<DbCommand, T> run)
        {
            using (DbConnection connection = DbSession.OpenConnection())
            using (DbCommand command = connection.CreateCommand())
            {
                command.CommandType = CommandType;
                command.CommandText = CommandText;
                foreach (KeyValuePair<string, object> pair in _parameters)
                {
                    DbParameter parameter = command.CreateParameter();
                    parameter.ParameterName = pair.Key;
                    // A null value is sent as DBNull.Value so that it reaches the database as SQL
                    // NULL.
                    parameter.Value = pair.Value ?? DBNull.Value;
                    command.Parameters.Add(parameter);
                }
                return run(command);
            }
        }
    }
}
