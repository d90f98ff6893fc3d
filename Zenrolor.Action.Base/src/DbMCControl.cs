/*
 * Holds parsed designer keys for data binding. DbMCSource reads a data source component's
 * TableName as "[source].[table]". DbMCControl reads a data control's MCKey and takes source and
 * table from its DbMCSource when one is given. Both split keys with DbMCControlDesignKeyConfig,
 * look the source name up in DataSourceFactory's DataSources, and rebuild a normalized key through
 * DbMCKey.
 */
using System;
using Zenrolor.Controls.Base;
using Zenrolor.Basic;

namespace Zenrolor.Action.Base
{
    /// <summary>
    /// DataSource组件实体
    /// </summary>
    public class DbMCSource
    {
        public DbMCSource(MCDataSource source)
        {
            MCDataSource = source;
            // A TableName of "[Src].[Orders]" gives DesignSource "Src" and DataTable "Orders".
            // Parts after the second are ignored. Fewer than two parts leave both null, and then
            // no DataSourceItem is looked up.
            string[] keys = new DbMCControlDesignKeyConfig().SplitKey(source.TableName.ToString());
            if (keys != null && keys.Length >= 2)
            {
                DesignSource = keys[0];
                DataTable = keys[1];
            }
            DataSourceItem item;
            // DataSourceItem stays null when the source name is blank or not registered in
            // DataSourceFactory.Instance.DataSources.
            if(!string.IsNullOrWhiteSpace(DesignSource) && DataSourceFactory.Instance.DataSources.TryGetValue(DesignSource, out item))
            {
                DataSourceItem = item;
            }
        }

        /// <summary>
        /// MCDataSource组件
        /// </summary>
        public MCDataSource MCDataSource { get; private set; }

        /// <summary>
        /// 数据库据源
        /// </summary>
        public DataSourceItem DataSourceItem { get; private set; }
        /// <summary>
        /// 设计时数据源名
        /// </summary>
        public string DesignSource { get; private set; }
        /// <summary>
        /// 设计时数据表名
        /// </summary>
        public string DataTable { get; private set; }
        /// <summary>
        /// 确定唯一控件的MCKey
        /// </summary>
        public string DbMCKey 
        {
            get
            {
                DbMCControlDesignKeyConfig keyConfig = new DbMCControlDesignKeyConfig();
                // Built anew on each get. Blank parts are skipped, so a source whose TableName did
                // not parse yields an empty string.
                return keyConfig.ToString(new string[] { DesignSource, DataTable });
            }
        }
    }
    /// <summary>
    /// 继承IBaseControl的数据库控件实体
    /// </summary>
    public class DbMCControl
    {
        public DbMCControl(DbMCSource source, IBaseControl control)
        {
            BaseControl = control;
            DbMCSource = source;
            // A null or blank MCKey gives an empty key array, which leaves DataField null in every
            // branch below.
            string[] keys = new DbMCControlDesignKeyConfig().SplitKey(control.MCKey);
            if (source != null)
            {
                DesignSource = source.DesignSource;
                DataTable = source.DataTable;
                // With a source, the key's first two parts must match its source and table,
                // ignoring case, before a third part becomes DataField. For example,
                // "[Src].[Orders].[Name]" gives "Name", while "[Other].[Orders].[Name]" gives
                // none. A single-part key such as "Name" is taken as the field directly.
                if (keys.Length > 1)
                {
                    if (keys[0].Equals(source.DesignSource, StringComparison.CurrentCultureIgnoreCase) && keys[1].Equals(source.DataTable, StringComparison.CurrentCultureIgnoreCase))
                    {
                        if (keys.Length > 2)
                        {
                            DataField = keys[2];
                        }
                    }
                }
                else if (keys.Length > 0)
                {
                    DataField = keys[0];
                }
            }
            else if (keys.Length >= 2)
            {
                // Without a source, the key itself must carry at least a source and a table; a
                // one-part key then sets nothing.
                DesignSource = keys[0];
                DataTable = keys[1];
                if (keys.Length > 2)
                {
                    DataField = keys[2];
                }
            }

            DataSourceItem item;
            if (!string.IsNullOrWhiteSpace(DesignSource) && DataSourceFactory.Instance.DataSources.TryGetValue(DesignSource, out item))
            {
                DataSourceItem = item;
            }
        }

        /// <summary>
        /// MC数据控件(Zenrolor Control)
        /// </summary>
        public IBaseControl BaseControl { get; private set; }

        /// <summary>
        /// 数据源组件
        /// </summary>
        public DbMCSource DbMCSource { get; set; }

        /// <summary>
        /// 数据控件的数据源
        /// </summary>
        public DataSourceItem DataSourceItem { get; private set; }
        /// <summary>
        /// 设计时数据源名
        /// </summary>
        public string DesignSource { get; private set; }
        /// <summary>
        /// 设计时数据表名
        /// </summary>
        public string DataTable { get; private set; }
        /// <summary>
        /// 设计时数据字段名
        /// </summary>
        public string DataField { get; private set; }
        /// <summary>
        /// 确定唯一控件的MCKey
        /// </summary>
        public string DbMCKey
        {
            get
            {
                DbMCControlDesignKeyConfig keyConfig = new DbMCControlDesignKeyConfig();
                // Produces the three-part form, such as "[Src].[Orders].[Name]". Null parts drop
                // out, so a control without a field gives "[Src].[Orders]", which matches its
                // source's DbMCKey.
                return keyConfig.ToString(new string[] { DesignSource, DataTable, DataField });
            }
        }
    }
}
