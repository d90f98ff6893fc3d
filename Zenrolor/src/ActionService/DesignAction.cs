/*
 * Plain data holders for the design-time tree. Each DesignActionNode names one path segment and
 * holds its child nodes. It also holds the design actions that Service attaches to that path when
 * it reads the configuration XML.
 */
using System.Collections.Generic;

namespace Zenrolor.ActionService
{
    /// <summary>
    /// 方案设计的节点Action
    /// </summary>
    public class DesignAction
    {
        public string GUID { get; set; }

        public string Name { get; set; }
        public string Remark { get; set; }
        /// <summary>
        /// Set from the XML auto attribute; Service runs these actions once after loading.
        /// </summary>
        public bool AutoRun { get; set; } 
    }

    /// <summary>
    /// 方案设计的节点
    /// </summary>
    public class DesignActionNode
    {
        public DesignActionNode()
        {
            Name = string.Empty;
            Children = new List<DesignActionNode>();
            ActionNode = new List<DesignAction>(); 
        }
        public string Name { get; set; }
        public List<DesignActionNode> Children { get; set; }
        public List<DesignAction> ActionNode { get; set; }
    }
}
