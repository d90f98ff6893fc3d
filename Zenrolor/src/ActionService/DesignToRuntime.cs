/*
 * Maps one design action GUID to the runtime actions it triggers. Service fills Runtime in XML
 * order and runs the entries in that same order, passing each entry's Parameters string along
 * unchanged.
 */
using System.Collections.Generic;

namespace Zenrolor.ActionService
{
    /// <summary>
    /// 方案设计时的组件，如何调用运行时组件
    /// 一个方案设计时的组件，可以调用多个运行时的组件
    /// </summary>
    public class DesignRuntime
    {
        public string GUID { get; set; }
        public string Parameters { get; set; }
        public DesignRuntime(string guid)
        {
            GUID = guid;
            // Starts as an empty string rather than null when no parameters are given.
            Parameters = string.Empty;
        }
        public DesignRuntime(string guid, string parameters)
        {
            GUID = guid;
            Parameters = parameters;
        }
    }

    /// <summary>
    /// 方案设计时的组件调用运行时的组件对象
    /// </summary>
    public class DesignToRuntime
    {
        public DesignToRuntime()
        {
            GUID = string.Empty;
            Runtime = new List<DesignRuntime>();
        }
        public string GUID { get; set; }
        public List<DesignRuntime> Runtime { get; set; }
    }
}
