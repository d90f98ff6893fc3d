namespace Zenrolor.Controls.Base
{
    /// <summary>
    /// MC控件接口，界面上的数据控件都实现此接口
    /// </summary>
    public interface IBaseControl
    {
        /// <summary>
        /// 控件所在的根界面
        /// </summary>
        object MCRoot { get; }

        /// <summary>
        /// 控件键，如 [数据源].[表].[字段]
        /// </summary>
        string MCKey { get; }

        /// <summary>
        /// 是否数据控件
        /// </summary>
        bool IsDbControl { get; }

        /// <summary>
        /// 所用MCDataSource组件的名称
        /// </summary>
        string MCDataSourceID { get; }

        MCDataSource MCDataSource { get; set; }

        DbOptionTypes DbOptionType { get; }

        /// <summary>
        /// 控件值
        /// </summary>
        object MCValue { get; set; }
    }

    /// <summary>
    /// 功能点（权限）控件
    /// </summary>
    public interface IPurviewControl
    {
    }

    /// <summary>
    /// 控件的数据库操作类型
    /// </summary>
    public enum DbOptionTypes
    {
        /// <summary>
        /// 既不查询也不修改，如按钮
        /// </summary>
        None,
        Query,
        Modify,
        QueryAndModify
    }
}
