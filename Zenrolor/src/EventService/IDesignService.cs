namespace Zenrolor.EventService
{
    public delegate void RuntimeEventHandler(object sender, RuntimeEventArgs e);

    /// <summary>
    /// 设计时的流程服务
    /// </summary>
    public interface IDesignService
    {
        /// <summary>
        /// 初始化方案设计组件
        /// </summary>
        /// <param name="path">相对路径信息</param>
        void IniDesignEvent(string path);
 
        /// <summary>
        /// 获取或设置 方案设计时方案树
        /// </summary>
        DesignEventTree DesignEventTree { get; set; }


        /// <summary>
        /// Raised with RuntimeEventArgs carrying the event GUID and its data.
        /// </summary>
        event RuntimeEventHandler RuntimeEvent;
    }
}
