namespace Zenrolor.ActionService
{
    /// <summary>
    /// 设计时的流程服务
    /// </summary>
    public interface IDesignService
    {
        /// <summary>
        /// 初始化方案设计组件
        /// </summary>
        /// <param name="path">相对路径信息</param>
        void IniDesignAction(string path);

        /// <summary>
        /// 获取或设置 方案设计时方案树
        /// </summary>
        DesignActionNode DesignActionTree { get; set;}
    }
}
