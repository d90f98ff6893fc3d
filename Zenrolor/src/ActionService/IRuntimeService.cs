using System.Collections.Generic;

namespace Zenrolor.ActionService
{  
    /// <summary>
    /// 运行时的流程接口
    /// </summary>
    public interface IRuntimeService
    {
        /// <summary>
        /// Reloads design actions, mappings and runtime classes from one config folder in that
        /// order, then optionally runs auto actions.
        /// </summary>
        void IniRuntimeAction(string path, bool isAutoRun);

        /// <summary>
        /// 执行动作
        /// </summary>
        /// <param name="sender">来源</param>
        /// <param name="action">动作</param>
        void Run(object sender, List<string> action); 

        /// <summary>
        /// 获取或设置 所有运行时类
        /// </summary>
        Dictionary<string, RuntimeAction> AllRuntimeAction { get; set; }

        /// <summary>
        /// 获取或设置 方案设计时到运行时的类
        /// </summary>
        Dictionary<string, DesignToRuntime> AllDesignToRuntime { get; set; }
    }
}
