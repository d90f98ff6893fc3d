/*
 * Record of one configured data source's name, provider invariant name and connection string, all
 * set only by the constructor. DataSourceFactory builds it and DbSession reads it.
 */
namespace Zenrolor.Basic
{
    /// <summary>
    /// 数据源项：名称、提供程序名、连接字符串
    /// </summary>
    public class DataSourceItem
    {
        public DataSourceItem(string name, string providerName, string connectionString)
        {
            Name = name;
            ProviderName = providerName;
            ConnectionString = connectionString;
        }

        public string Name { get; private set; }
        public string ProviderName { get; private set; }
        public string ConnectionString { get; private set; }
    }
}
