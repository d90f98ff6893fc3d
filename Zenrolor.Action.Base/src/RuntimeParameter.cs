/*
 * Carries the context of one action run: the sender, the project name, design-time and run-time
 * identifiers, and a parameter string. Assigning Sender also sets BaseControl, which has no public
 * setter and is always derived from the sender.
 */
using System;
using ICSharpCode.Core;
using Zenrolor.Basic;
using Zenrolor.Codd.Session;
using Zenrolor.Controls.Base;
using System.Windows.Forms;

namespace Zenrolor.Action.Base
{
    /// <summary>
    /// 运行时参数类
    /// </summary>
    public class RuntimeParameter
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public RuntimeParameter()
        {
            // Strings start empty rather than null, so readers can compare them without null
            // checks.
            Sender = null;
            BaseControl = null;
            ProjectWizardName = string.Empty;
            DesignGuid = string.Empty;
            RuntimeGuid = string.Empty;
            Parameters = string.Empty;
            IsReturn = false;
        }
        /// <summary>
        /// 指示是否已经得到返回值
        /// </summary>
        public bool IsReturn { get; set; }

        private object _sender = null;
        /// <summary>
        /// 发送者
        /// </summary>
        public object Sender
        {
            get
            {
                return _sender;
            }
            set
            {
                _sender = value;

                // The as cast leaves BaseControl null whenever the sender is not an IBaseControl,
                // including when the sender is null.
                this.BaseControl = _sender as IBaseControl;
            }
        }

        /// <summary>
        /// The private setter means BaseControl is only ever derived from Sender.
        /// </summary>
        public IBaseControl BaseControl { get; private set; }
        /// <summary>
        /// 项目所属工程(名称)
        /// </summary>
        public string ProjectWizardName { get; set; }
        /// <summary>
        /// 设计时Guid
        /// </summary>
        public string DesignGuid { get; set; }
        /// <summary>
        /// 运行时Guid
        /// </summary>
        public string RuntimeGuid { get; set; }
        /// <summary>
        /// 参数
        /// </summary>
        public string Parameters { get; set; }
    }
}
