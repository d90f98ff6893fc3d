/*
 * Holds the provider factory and connection string of one data source, resolved once in the
 * constructor, and gives a new opened connection on each OpenConnection call; the caller must
 * dispose it.
 */
using System.Data.Common;
using Zenrolor.Basic;

namespace Zenrolor.Codd.Session
{
    /// <summary>
    /// 数据库会话：数据源的提供程序工厂与连接字符串
    /// </summary>
    public class DbSession
    {
        public DbSession(DataSourceItem item)
        {
            // GetFactory throws for a provider name that is not registered, so a bad item fails
            // here rather than at the first query.
            ProviderFactory = DbProviderFactories.GetFactory(item.ProviderName);
            ConnectionString = item.ConnectionString;
        }

        public DbProviderFactory ProviderFactory { get; private set; }

        public string ConnectionString { get; private set; }

        /// <summary>
        /// 新建并打开连接
        /// </summary>
        public DbConnection OpenConnection()
        {
            DbConnection connection = ProviderFactory.CreateConnection();
            connection.ConnectionString = ConnectionString;
            connection.Open();
            return connection;
        }
    }
}
