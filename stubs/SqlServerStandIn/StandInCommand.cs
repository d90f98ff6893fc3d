// 替身：代替 SQL Server 的命令。把给定SQL中的 SQL Server 写法（select top n、N'…'、INT IDENTITY(1,1)、
// PRIMARY KEY CLUSTERED）改写为 SQLite 的写法；CREATE PROCEDURE 存入过程表，存储过程调用执行其过程体。
using System;
using System.Data;
using System.Data.Common;
using System.Text.RegularExpressions;

namespace SqlServerStandIn
{
    /// <summary>
    /// 命令：参数直接交给SQLite命令
    /// </summary>
    public class StandInCommand : DbCommand
    {
        private static readonly Regex CreateProcedure = new Regex(@"^\s*CREATE\s+PROC(?:EDURE)?\s+(?:\[?dbo\]?\.)?\[?(?<name>\w+)\]?.*?\bAS\b(?<body>.*)$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        private static readonly Regex SelectTop = new Regex(@"^\s*select\s+top\s+(?<count>\d+)\s+(?<rest>.*?);?\s*$", RegexOptions.IgnoreCase | RegexOptions.Singleline);

        private readonly DbCommand _sqlite = SqlServerStandInFactory.Sqlite.CreateCommand();
        private StandInConnection _connection;

        public override string CommandText { get; set; }

        public override CommandType CommandType { get; set; }

        public override int CommandTimeout
        {
            get
            {
                return _sqlite.CommandTimeout;
            }
            set
            {
                _sqlite.CommandTimeout = value;
            }
        }

        public override UpdateRowSource UpdatedRowSource
        {
            get
            {
                return _sqlite.UpdatedRowSource;
            }
            set
            {
                _sqlite.UpdatedRowSource = value;
            }
        }

        public override bool DesignTimeVisible { get; set; }

        protected override DbConnection DbConnection
        {
            get
            {
                return _connection;
            }
            set
            {
                _connection = (StandInConnection)value;
                _sqlite.Connection = _connection == null ? null : _connection.Sqlite;
            }
        }

        protected override DbParameterCollection DbParameterCollection
        {
            get
            {
                return _sqlite.Parameters;
            }
        }

        protected override DbTransaction DbTransaction
        {
            get
            {
                return _sqlite.Transaction;
            }
            set
            {
                _sqlite.Transaction = value;
            }
        }

        public override void Cancel()
        {
            _sqlite.Cancel();
        }

        /// <summary>
        /// Does nothing here, unlike SqlCommand, which creates a prepared version of the command on
        /// the server.
        /// </summary>
        public override void Prepare()
        {
        }

        protected override DbParameter CreateDbParameter()
        {
            return _sqlite.CreateParameter();
        }

        public override int ExecuteNonQuery()
        {
            return Execute(command => command.ExecuteNonQuery());
        }

        public override object ExecuteScalar()
        {
            return Execute(command => command.ExecuteScalar());
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            return Execute(command => command.ExecuteReader(behavior));
        }

        private T Execute<T>(Func<DbCommand, T> run)
        {
            string sql = CommandText;
            if (CommandType == CommandType.StoredProcedure)
            {
                // Runs the stored body text as plain SQL with this command's parameters, unlike
                // SQL Server, which runs the procedure on the server. An unknown name gives
                // InvalidOperationException, where SQL Server gives SqlException.
                sql = ProcedureBody(sql);
            }
            else
            {
                Match create = CreateProcedure.Match(sql);
                if (create.Success)
                {
                    // INSERT OR REPLACE overwrites an existing procedure of the same name, whereas
                    // SQL Server's CREATE PROCEDURE fails when the name already exists.
                    DbCommand store = _connection.Sqlite.CreateCommand();
                    store.CommandText = "INSERT OR REPLACE INTO StandInProcedure(Name, Body) VALUES (@Name, @Body)";
                    AddParameter(store, "@Name", create.Groups["name"].Value);
                    AddParameter(store, "@Body", create.Groups["body"].Value.Trim());
                    return run(store);
                }
            }
            _sqlite.CommandText = Rewrite(sql);
            return run(_sqlite);
        }

        private string ProcedureBody(string name)
        {
            DbCommand find = _connection.Sqlite.CreateCommand();
            find.CommandText = "SELECT Body FROM StandInProcedure WHERE Name = @Name";
            AddParameter(find, "@Name", name.Trim('[', ']', ' '));
            object body = find.ExecuteScalar();
            if (body == null)
            {
                throw new InvalidOperationException("Could not find stored procedure '" + name + "'.");
            }
            return (string)body;
        }

        private static void AddParameter(DbCommand command, string name, object value)
        {
            DbParameter parameter = command.CreateParameter();
            parameter.ParameterName = name;
            parameter.Value = value;
            command.Parameters.Add(parameter);
        }

        /// <summary>
        /// 把给定SQL中的SQL Server写法改为SQLite写法
        /// </summary>
        internal static string Rewrite(string sql)
        {
            Match top = SelectTop.Match(sql);
            if (top.Success)
            {
                sql = "select " + top.Groups["rest"].Value + " LIMIT " + top.Groups["count"].Value;
            }
            sql = Regex.Replace(sql, @"\bN'", "'");
            sql = Regex.Replace(sql, @"\bINT\s+IDENTITY\s*\(\s*\d+\s*,\s*\d+\s*\)", "INTEGER", RegexOptions.IgnoreCase);
            return Regex.Replace(sql, @"\bPRIMARY\s+KEY\s+(?:NON)?CLUSTERED\b", "PRIMARY KEY", RegexOptions.IgnoreCase);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _sqlite.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
