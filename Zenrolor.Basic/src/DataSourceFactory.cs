/*
 * On first use of Instance, builds one DataSourceItem per configured connection string, keyed by
 * its name. It then turns an item into a new DbHelper over a new DbSession. Enum lookups use the
 * member's text as the name, so MCDbType.business finds the entry named "business". An unknown
 * name, or a null item, gives null rather than an exception.
 */
using System.Collections.Generic;
using System.Configuration;
using Zenrolor.Codd.Session;

namespace Zenrolor.Basic
{
    /// <summary>
    /// 数据源工厂：程序配置中每个连接字符串为一个数据源，按名称取
    /// </summary>
    public class DataSourceFactory
    {
        private static DataSourceFactory _this;

        /// <summary>
        /// 数据源类型，名称即数据源名
        /// </summary>
        public enum MCDbType
        {
            /// <summary>
            /// 业务库
            /// </summary>
            business
        }

        private DataSourceFactory()
        {
            DataSources = new Dictionary<string, DataSourceItem>();
            // A later entry with a repeated name overwrites the earlier one through the indexer,
            // so the dictionary never holds duplicate keys.
            foreach (ConnectionStringSettings setting in ConfigurationManager.ConnectionStrings)
            {
                DataSources[setting.Name] = new DataSourceItem(setting.Name, setting.ProviderName, setting.ConnectionString);
            }
        }

        /// <summary>
        /// 当前工厂实例
        /// </summary>
        public static DataSourceFactory Instance
        {
            get
            {
                if (_this == null)
                {
                    _this = new DataSourceFactory();
                }
                return _this;
            }
        }

        /// <summary>
        /// 所有数据源，键为数据源名
        /// </summary>
        public Dictionary<string, DataSourceItem> DataSources { get; private set; }

        public string GetDataSourceName(MCDbType dbType)
        {
            return dbType.ToString();
        }

        public DataSourceItem GetDataSourceItem(MCDbType dbType)
        {
            DataSourceItem item;
            // TryGetValue leaves item null when the name is absent, and
            // GetDbHelper(DataSourceItem) then returns a null helper.
            DataSources.TryGetValue(GetDataSourceName(dbType), out item);
            return item;
        }

        public DbHelper GetDbHelper(MCDbType dbType)
        {
            return GetDbHelper(GetDataSourceItem(dbType));
        }

        public DbHelper GetDbHelper(string name)
        {
            DataSourceItem item;
            DataSources.TryGetValue(name, out item);
            return GetDbHelper(item);
        }

        /// <summary>
        /// 新建数据库交互类，无此数据源时返回null
        /// </summary>
        public DbHelper GetDbHelper(DataSourceItem item)
        {
            if (item == null)
            {
                return null;
            }
            return new DbHelper(new DbSession(item));
        }
    }
}
