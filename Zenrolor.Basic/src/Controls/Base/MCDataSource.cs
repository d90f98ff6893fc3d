using System.ComponentModel;

namespace Zenrolor.Controls.Base
{
    /// <summary>
    /// 数据源组件
    /// </summary>
    public class MCDataSource : Component
    {
        /// <summary>
        /// 表名，格式 [数据源].[表]
        /// </summary>
        public string TableName { get; set; }
    }
}
