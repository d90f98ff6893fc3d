/*
 * Data shapes for the event design tree: DesignEventTree nests child trees and lists DesignEvent
 * entries, each carrying a GUID, display name and remark.
 */
using System.Collections.Generic;

namespace Zenrolor.EventService
{
    /// <summary>
    /// 方案设计的节点Action
    /// </summary>
    public class DesignEvent
    {
        public string GUID { get; set; }

        public string Name { get; set; }
        public string Remark { get; set; }
    }

    /// <summary>
    /// 方案设计的节点
    /// </summary>
    public class DesignEventTree
    {
        public List<DesignEventTree> Children { get; set; }
        public List<DesignEvent> EventNode { get; set; }
    }
}
