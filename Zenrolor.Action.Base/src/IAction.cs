using System;
using System.Windows.Forms;

namespace Zenrolor.Action.Base
{
    /// <summary>
    /// 基础Action接口，所有Action要继承此接口
    /// </summary>
    public interface IAction
    {
        /// <summary>
        /// 执行入口
        /// </summary>
        void Run(RuntimeParameter runtime);
    }
}
