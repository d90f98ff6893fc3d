// 替身：代替 SQL Server 的连接，打开一个 SQLite 数据库文件，并提供 sysobjects 视图与存储过程表。
using System;
using System.Data;
using System.Data.Common;
using System.IO;

namespace SqlServerStandIn
{
    /// <summary>
    /// 连接：Data Source为数据库文件，相对路径以程序目录为准
    /// </summary>
    public class StandInConnection : DbConnection
    {
        /// <summary>
        /// This sysobjects lists only user tables as 'U' and stored procedures as 'P', unlike SQL
        /// Server, whose sysobjects also holds views, constraints and other types. StandInProcedure
        /// is created in the database file itself.
        /// </summary>
        private const string Setup =
            "CREATE TABLE IF NOT EXISTS StandInProcedure(Name TEXT NOT NULL PRIMARY KEY COLLATE NOCASE, Body TEXT NOT NULL);" +
            "CREATE TEMP VIEW IF NOT EXISTS sysobjects AS " +
            "SELECT name, 'U' AS type FROM main.sqlite_master WHERE type = 'table' AND name NOT LIKE 'sqlite%' AND name <> 'StandInProcedure' " +
            "UNION ALL SELECT Name, 'P' FROM main.StandInProcedure;";

        private string _connectionString;

        public StandInConnection()
        {
            Sqlite = SqlServerStandInFactory.Sqlite.CreateConnection();
        }

        internal DbConnection Sqlite { get; private set; }

        public override string ConnectionString
        {
            get
            {
                return _connectionString;
            }
            set
            {
                _connectionString = value;
                DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
                builder.ConnectionString = value;
                object file;
                if (builder.TryGetValue("Data Source", out file) && !Path.IsPathRooted(file.ToString()))
                {
                    // In SQL Server, Data Source names a server; here a relative value is taken as
                    // a file path under the application's base directory.
                    builder["Data Source"] = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, file.ToString());
                }
                Sqlite.ConnectionString = builder.ConnectionString;
            }
        }

        public override string Database
        {
            get
            {
                return Sqlite.Database;
            }
        }

        public override string DataSource
        {
            get
            {
                return Sqlite.DataSource;
            }
        }

        public override string ServerVersion
        {
            get
            {
                return Sqlite.ServerVersion;
            }
        }

        public override ConnectionState State
        {
            get
            {
                return Sqlite.State;
            }
        }

        public override void Open()
        {
            Sqlite.Open();
            using (DbCommand command = Sqlite.CreateCommand())
            {
                command.CommandText = Setup;
                command.ExecuteNonQuery();
            }
        }

        public override void Close()
        {
            Sqlite.Close();
        }

        public override void ChangeDatabase(string databaseName)
        {
            Sqlite.ChangeDatabase(databaseName);
        }

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            return Sqlite.BeginTransaction(isolationLevel);
        }

        protected override DbCommand CreateDbCommand()
        {
            StandInCommand command = new StandInCommand();
            command.Connection = this;
            return command;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Sqlite.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
