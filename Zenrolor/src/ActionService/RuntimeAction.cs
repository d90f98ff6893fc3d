/*
 * Records one runtime action loaded by Service: its GUID, the assembly file and type it came from,
 * and an IAction instance created at load time.
 */
using System;
using System.Reflection;
using Zenrolor.Action.Base;

namespace Zenrolor.ActionService
{
    /// <summary>
    /// 运行时Action
    /// </summary>
    public class RuntimeAction
    {
        public string GUID { get; set; }
        public bool AutoRun { get; set; }
        public String File { get; set; }
        public Assembly Assembly { get; set; }
        public Type Class { get; set; }
        public IAction Instance { get; set; }
    }
}
