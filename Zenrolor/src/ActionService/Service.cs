/*
 * Reads every file in a named configuration folder as XML and builds three linked pieces of state:
 * a design-time action tree, a map from design action GUIDs to ordered runtime action GUIDs, and
 * runtime action types loaded from assemblies. IniRuntimeAction runs the three passes over the
 * same files in that order, each reading its own section under the ActionService root. A mapping
 * is kept only for a loaded design action, and a type is loaded only if some mapping names it. Run
 * resolves design GUIDs through the map and calls a fresh instance of each mapped type. All state
 * lives on the single instance reached through Instance.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Reflection;
using Zenrolor.Action.Base;
using ICSharpCode.Core;

namespace Zenrolor.ActionService
{ 
    /// <summary>
    /// 流程节点服务
    /// </summary>
    public class Service : IDesignService, IRuntimeService
    {
        #region 单例

        private static Service _this;
        /// <summary>
        /// 实例
        /// </summary>
        public static Service Instance 
        {
            get
            {
                try
                {
                    // Created on first read. If the private constructor throws, the error is
                    // logged and null is returned, and the next read tries again.
                    if (_this == null)
                    {
                        _this = new Service();
                    }
                }
                catch (Exception ex)
                {
                    LoggingService<Service>.Error(ex.Message, ex);
                }
                return _this;
            }
           
        }
        #endregion
        /// <summary>
        /// Every config folder passed to the Ini methods resolves under this subfolder of the
        /// application's startup directory.
        /// </summary>
        private readonly string ActionConfigPath = "Data\\EventConfig\\";

        #region 私有
        /// <summary>
        /// 构造
        /// </summary>
        private Service()
        {
            // All collections start empty, so callers can read them before any Ini method has run.
            DesignActionTree = new DesignActionNode();
            AllRuntimeAction = new Dictionary<string, RuntimeAction>();
            AllDesignToRuntime = new Dictionary<string, DesignToRuntime>();
            designActionList = new List<DesignAction>();
            DeviceDataNameDic = new Dictionary<string, string>();
        }
        /// <summary>
        /// 获取配置文件的路径
        /// </summary>
        /// <param name="path">配置文件路径</param>
        /// <returns>真实的运行路径</returns>
        private String GetConfigFilePath(string path)
        {
            // Example: path "ProjectA" gives <startup>\Data\EventConfig\ProjectA. Path.Combine
            // drops the earlier parts when path is rooted, so an absolute path is used as given.
            String startpath = System.Windows.Forms.Application.StartupPath;

            string scriptFilePath = Path.Combine(startpath, ActionConfigPath, path);

            return scriptFilePath;
        }

        private String GetFilePath(string path)
        {
            // Used for the assembly attribute of Import elements, which is relative to the startup
            // directory rather than to the config folder.
            String startpath = System.Windows.Forms.Application.StartupPath;

            string scriptFilePath = Path.Combine(startpath, path);
            return scriptFilePath;
        }
        #endregion

        #region interface IDesignService

        /// <summary>
        /// 获取或设置 方案设计时方案树
        /// </summary>
        public DesignActionNode DesignActionTree { get; set; }

        /// <summary>
        /// Flat list of every design action read in the current load, across all tree nodes.
        /// IniDesignToRuntime checks mapping GUIDs against it, and IniRuntimeAction scans it for
        /// auto-run actions.
        /// </summary>
        private List<DesignAction> designActionList { get; set; } 

        /// <summary>
        /// 根据XML中的路径信息初始化方案设计时的方案树
        /// </summary>
        private DesignActionNode IniDesignActionTree(string path)
        {        
            // Walks down from the root one '/'-separated segment at a time. It reuses a child with
            // the same name (case-sensitive) or appends a new one, and returns the deepest node.
            // Empty segments are skipped, so "/A//B/" and "A/B" reach the same node, and an empty
            // path returns the root. Example: the root has child A; "A/B" matches A, finds no B,
            // creates B under A and returns it.
            int i = 0;
            DesignActionNode node = this.DesignActionTree;
            string[] ss = path.Split(new char[] { '/' });
            while (i < ss.Length)
            {
                string name = ss[i];
                i++;
                if (string.IsNullOrWhiteSpace(name))
                {
                    continue;
                }
                bool isnew = true; 
                foreach (DesignActionNode tempNode in node.Children)
                {
                    // Unnamed children never match a segment.
                    if (string.IsNullOrWhiteSpace(tempNode.Name))
                    {
                        continue;
                    }
                    if (tempNode.Name.Equals(name))
                    {
                        node = tempNode;
                        isnew = false;
                        break;
                    }
                }
                if (isnew)
                {
                    DesignActionNode tempNewNode = new DesignActionNode();
                    tempNewNode.Name = name;
                    node.Children.Add(tempNewNode);
                    node = tempNewNode;
                }
            }
           
            return node;
        }
        /// <summary>
        /// 加载方案设计的XML文件
        /// </summary>
        /// <param name="fi"></param>
        private void IniDesignAction(System.IO.FileInfo fi)
        {
            XmlDocument xml = new XmlDocument();
            // A null resolver keeps Load from fetching external DTDs or entities that the file
            // refers to.
            xml.XmlResolver = null;
            xml.Load(fi.FullName);

            // Expected shape is ActionService > Design > Path[path] > Action[action, auto] >
            // Caption and Remark. Elements with other names are ignored at every level, and names
            // are compared ignoring case.
            foreach (XmlNode n1 in xml)
            {
                if (!n1.Name.Equals("ActionService", StringComparison.CurrentCultureIgnoreCase))
                {
                    continue;
                }

                foreach (XmlNode n2 in n1.ChildNodes)
                {
                    if (!n2.Name.Equals("Design", StringComparison.CurrentCultureIgnoreCase))
                    {
                        continue;
                    }

                    foreach (XmlNode n3 in n2.ChildNodes)
                    {
                        if (!n3.Name.Equals("Path", StringComparison.CurrentCultureIgnoreCase))
                        {
                            continue;
                        }
                        // A Path without a path attribute, or an Action without an action
                        // attribute, throws here. That ends the rest of this file through the
                        // caller's catch.
                        string path = n3.Attributes["path"].Value.ToString();
                        DesignActionNode node = this.IniDesignActionTree(path);

                        foreach (XmlNode n4 in n3.ChildNodes)
                        {
                            if (!n4.Name.Equals("Action", StringComparison.CurrentCultureIgnoreCase))
                            {
                                continue;
                            }
                            DesignAction eNode = new DesignAction();

                            eNode.AutoRun = false;
                            eNode.GUID = n4.Attributes["action"].Value.ToString();
                            if (n4.Attributes["auto"] != null &&
                                n4.Attributes["auto"].Value != null)
                            {
                                // Lowercased with spaces removed, so "True" and " 1 " both count
                                // as true. A missing attribute or any other value leaves AutoRun
                                // false.
                                string temp = n4.Attributes["auto"].Value.ToLower().Replace(" ", "");
                                if (temp == "true" || temp == "1")
                                {
                                    eNode.AutoRun = true;
                                }
                            }
                            // The action joins designActionList before its Caption and Remark are
                            // read. If reading them throws, its GUID still counts as a known
                            // design action in the mapping pass, although it is never attached to
                            // the tree node.
                            designActionList.Add(eNode);
                            foreach (XmlNode n5 in n4.ChildNodes)
                            {
                                if (n5.Name.Equals("Caption", StringComparison.CurrentCultureIgnoreCase)
                                    )
                                {
                                    // Takes the first child's text; if several Caption elements
                                    // appear, the last one read wins.
                                    eNode.Name = n5.FirstChild.Value.ToString();
                                }
                                else if (n5.Name.Equals("Remark", StringComparison.CurrentCultureIgnoreCase)
                                    )
                                {
                                    // An empty Remark element gives an empty string instead of
                                    // null.
                                    if (n5.FirstChild == null ||
                                        n5.FirstChild.Value == null)
                                    {
                                        eNode.Remark = string.Empty;
                                    }
                                    else
                                    {
                                        eNode.Remark = n5.FirstChild.Value.ToString();
                                    }
                                }
                            } 
                            // Actions are attached in document order. The same path appearing in
                            // several Path elements or files accumulates actions on one shared
                            // node.
                            node.ActionNode.Add(eNode);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 加载方案设计的XML文件目录
        /// </summary>
        /// <param name="path">目录路径</param>
        public void IniDesignAction(string path)
        {
            // Replaces the tree and empties the list rather than merging, so each call reflects
            // only the given folder. Every file in it is parsed, whatever its extension.
            this.DesignActionTree = new DesignActionNode();
            designActionList.Clear();

            DirectoryInfo di = new DirectoryInfo(GetConfigFilePath(path));
            if (di.Exists)
            {
                FileInfo[] fis = di.GetFiles();
                foreach (FileInfo fi in fis)
                {
                    try
                    {
                        // A bad file is logged and skipped; files already loaded keep their entries,
                        // and one file can be partly loaded.
                        this.IniDesignAction(fi);
                    }
                    catch (Exception ex)
                    {
                        LoggingService<Service>.Error(fi.FullName, ex);
                    }
                }
            }

        }

        #endregion

        #region interface IRuntimeService 

        /// <summary>
        /// 获取或设置 方案设计时到运行时的类
        /// </summary> 
        public Dictionary<string, DesignToRuntime> AllDesignToRuntime { get; set; }


        /// <summary>
        /// 获取或设置 所有运行时类
        /// key 运行时类的GUID
        /// </summary>
        public Dictionary<string, RuntimeAction> AllRuntimeAction { get; set; }


        public Dictionary<string, string> DeviceDataNameDic { get; private set; }

        /// <summary>
        /// 加载方案设计时到运行时的类 的XML文件
        /// </summary>
        /// <param name="fi"></param>
        private void IniDesignToRuntime(System.IO.FileInfo fi)
        {
            XmlDocument xml = new XmlDocument();
            xml.XmlResolver = null;
            xml.Load(fi.FullName);

            foreach (XmlNode n1 in xml)
            {
                if (!n1.Name.Equals("ActionService", StringComparison.CurrentCultureIgnoreCase))
                {
                    continue;
                }

                foreach (XmlNode n2 in n1.ChildNodes)
                {
                    if (!n2.Name.Equals("DesignToRuntime", StringComparison.CurrentCultureIgnoreCase))
                    {
                        continue;
                    }

                    foreach (XmlNode n3 in n2.ChildNodes)
                    {
                        if (!n3.Name.Equals("Design", StringComparison.CurrentCultureIgnoreCase))
                        {
                            continue;
                        }
                        // Only mappings whose design GUID matches a loaded design action, ignoring
                        // case, are kept; the others are dropped without a log entry.
                        string action = n3.Attributes["action"].Value.ToString();
                        bool isvalide = false;
                        foreach (DesignAction designNode in designActionList)
                        {
                            if (designNode.GUID.Equals(action, StringComparison.CurrentCultureIgnoreCase))
                            {
                                isvalide = true;
                                break;
                            }
                        }
                        if (isvalide)
                        {
                            DesignToRuntime designToRuntime = new DesignToRuntime();
                            // If an entry already exists under this exact GUID, from an earlier
                            // Design element or file, its Runtime list is extended rather than
                            // replaced. One design action can thus collect runtime actions from
                            // several places.
                            AllDesignToRuntime.TryGetValue(action, out designToRuntime);
                            if (designToRuntime == null)
                            {
                                designToRuntime = new DesignToRuntime();
                            }

                            designToRuntime.GUID = action;
                            foreach (XmlNode n4 in n3.ChildNodes)
                            {
                                if (!n4.Name.Equals("Runtime", StringComparison.CurrentCultureIgnoreCase))
                                {
                                    continue;
                                }
                                string runtimeAction = n4.Attributes["action"].Value.ToString();
                                string runtimeParameter = string.Empty;
                                // parameters is optional and defaults to an empty string; the text
                                // is handed to the runtime action without parsing.
                                if (n4.Attributes["parameters"] != null &&
                                    n4.Attributes["parameters"].Value != null)
                                {
                                    runtimeParameter = n4.Attributes["parameters"].Value.ToString();
                                }
                                designToRuntime.Runtime.Add(new DesignRuntime(runtimeAction, runtimeParameter));
                            }
                            // Only a newly created entry needs adding, since an existing one was
                            // already updated in place.
                            if (!this.AllDesignToRuntime.ContainsKey(designToRuntime.GUID))
                            {
                                this.AllDesignToRuntime.Add(designToRuntime.GUID, designToRuntime);
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 加载方案设计时到运行时的类 的XML文件目录
        /// </summary>
        /// <param name="path">目录路径</param>
        private void IniDesignToRuntime(string path)
        {
            // Cleared first so mappings from a previous folder do not survive. This pass must run
            // after IniDesignAction, because the validity check reads designActionList.
            AllDesignToRuntime.Clear();
            DirectoryInfo di = new DirectoryInfo(GetConfigFilePath(path));
            if (di.Exists)
            {
                FileInfo[] fis = di.GetFiles();
                foreach (FileInfo fi in fis)
                {
                    try
                    {
                        this.IniDesignToRuntime(fi);
                    }
                    catch (Exception ex)
                    {
                        LoggingService<Service>.Error(fi.FullName, ex);
                    }
                }
            }

        }

        /// <summary>
        /// 加载运行时Action类的XML文件
        /// </summary>
        /// <param name="fi"></param>
        private void IniRuntimeAction(System.IO.FileInfo fi)
        {
            XmlDocument xml = new XmlDocument();
            xml.XmlResolver = null;
            xml.Load(fi.FullName);

            foreach (XmlNode n1 in xml)
            {
                if (!n1.Name.Equals("ActionService", StringComparison.CurrentCultureIgnoreCase))
                {
                    continue;
                }
                foreach (XmlNode n2 in n1.ChildNodes)
                {
                    if (!n2.Name.Equals("Runtime", StringComparison.CurrentCultureIgnoreCase))
                    {
                        continue;
                    }
                    foreach (XmlNode n3 in n2.ChildNodes)
                    {   
                        if (!n3.Name.Equals("Import", StringComparison.CurrentCultureIgnoreCase))
                        {
                            continue;
                        }
                        // The path is resolved against the startup directory. A missing file skips
                        // the whole Import, including all of its Action children.
                        string assemblyString = n3.Attributes["assembly"].Value.ToString();
                        assemblyString = this.GetFilePath(assemblyString);

                        if (string.IsNullOrWhiteSpace(assemblyString) || !File.Exists(assemblyString))
                        {
                            continue;
                        }

                        Assembly assembly = Assembly.LoadFrom(assemblyString);

                        if (assembly == null)
                        {
                            continue;
                        }

                        foreach (XmlNode n4 in n3.ChildNodes)
                        {
                            if (!n4.Name.Equals("Action", StringComparison.CurrentCultureIgnoreCase))
                            {
                                continue;
                            }

                            string action = n4.Attributes["action"].Value.ToString();
                            string className = n4.Attributes["class"].Value.ToString();
                            if (string.IsNullOrWhiteSpace(action) || string.IsNullOrWhiteSpace(className))
                            {
                                continue;
                            }
                            // The first registration of a GUID wins. Later Action elements with
                            // the same GUID, in this file or a later one, are ignored.
                            if (AllRuntimeAction.ContainsKey(action))
                            {
                                continue;
                            }

                            // Runtime actions that no loaded mapping names are never instantiated,
                            // which is why the mapping pass has to come first.
                            bool found = false;
                            foreach (DesignToRuntime design in AllDesignToRuntime.Values)
                            {
                                foreach (DesignRuntime runtime in design.Runtime)
                                {
                                    if (runtime.GUID.Equals(action, StringComparison.CurrentCultureIgnoreCase))
                                    {
                                        found = true;
                                        break;
                                    }
                                }
                                if (found)
                                {
                                    break;
                                }
                            }
                            if (!found)
                            {
                                continue;
                            }
                            Type type = assembly.GetType(className);

                            if (type == null)
                            {
                                continue;
                            }

                            // The class must implement IAction. Activator.CreateInstance then
                            // needs a public parameterless constructor, and a throw there abandons
                            // the rest of this file through the caller's catch.
                            if (!typeof(IAction).IsAssignableFrom(type))
                            {
                                continue;
                            }

                            IAction objAction = System.Activator.CreateInstance(type) as IAction;

                            if (objAction == null)
                            {
                                continue;
                            }

                            RuntimeAction objRuntimeAction = new RuntimeAction();
                            objRuntimeAction.GUID = action;
                            objRuntimeAction.File = assemblyString;
                            objRuntimeAction.Assembly = assembly;
                            objRuntimeAction.Class = type;
                            objRuntimeAction.Instance = objAction;
                            this.AllRuntimeAction.Add(objRuntimeAction.GUID, objRuntimeAction);
                        }
                    }
                }
            }
        }

        /// <summary>
        ///  加载运行时Action类的XML文件目录
        /// </summary>
        /// <param name="path">目录路径</param>
        public void IniRuntimeAction(string path,bool isAutoRun)
        {
            //1.加载设计阶段的组件
            this.IniDesignAction(path);

            //2.加载设计阶段和运行阶段的组件关系。
            this.IniDesignToRuntime(path);

            //3.加载运行时组件
            AllRuntimeAction.Clear();
            // Kept so Run can hand it to every runtime action as ProjectWizardName.
            this._runtimeProjectWizardName = path;
            DirectoryInfo di = new DirectoryInfo(GetConfigFilePath(path));
            if (di.Exists)
            {
                FileInfo[] fis = di.GetFiles();
                foreach (FileInfo fi in fis)
                {
                    try
                    {
                        this.IniRuntimeAction(fi);
                    }
                    catch (Exception ex)
                    {
                        LoggingService<Service>.Error(fi.FullName, ex);
                    }
                }
                // Auto-run happens only when the folder exists, after all three passes. Each
                // auto-run design action is run on its own, with a null sender, in the order the
                // design actions were read.
                if (isAutoRun)
                {
                    foreach (DesignAction designAction in designActionList)
                    {
                        if (designAction.AutoRun)
                        {
                            List<string> actionGuidList = new List<string>();
                            actionGuidList.Add(designAction.GUID);
                            this.Run(null, actionGuidList);
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Copies the registration and creates a fresh instance of its class, so each Run works on
        /// a new object and the instance made at load time is not the one called. Any failure
        /// yields null, which Run skips.
        /// </summary>
        private RuntimeAction NewRuntimeAction(RuntimeAction runtime)
        {
            try
            {
                RuntimeAction r = new RuntimeAction();
                r.GUID = runtime.GUID;
                r.AutoRun = runtime.AutoRun;
                r.File = runtime.File;
                r.Assembly = runtime.Assembly;
                r.Class = runtime.Class;
                r.Instance = System.Activator.CreateInstance(r.Class) as IAction;

                return r;
            }
            catch { return null; }
        }

        /// <summary>
        /// Empty until IniRuntimeAction sets it to the folder path it loaded.
        /// </summary>
        private string  _runtimeProjectWizardName = string.Empty;
        /// <summary>
        /// 执行动作
        /// </summary> 
        public void Run(object sender, List<string> action)
        {
            try
            {
                foreach (string designGuid in action)
                {
                    DesignToRuntime designToRuntime = new DesignToRuntime();
                    // Design GUIDs are looked up by exact key; unknown GUIDs are skipped.
                    if (!AllDesignToRuntime.TryGetValue(designGuid, out designToRuntime))
                    {
                        continue;
                    }
                    foreach (DesignRuntime runtimeAction in designToRuntime.Runtime)
                    {
                        RuntimeAction runtime = null;
                        // Runtime GUIDs with no loaded type are skipped, as are types whose
                        // instance could not be created.
                        if (!AllRuntimeAction.TryGetValue(runtimeAction.GUID, out runtime))
                        {
                            continue;
                        }

                        RuntimeAction r = NewRuntimeAction(runtime);

                        if (r == null)
                        {
                            continue;
                        }
                        // A new parameter object is built per call. An action that sets IsReturn
                        // stops the whole Run, including its remaining runtime actions and any
                        // later design GUIDs in the list.
                        RuntimeParameter parameter = new RuntimeParameter();
                        parameter.Sender = sender;
                        parameter.DesignGuid = designGuid;
                        parameter.RuntimeGuid = runtimeAction.GUID;
                        parameter.Parameters = runtimeAction.Parameters;
                        parameter.ProjectWizardName = _runtimeProjectWizardName;
                        parameter.IsReturn = false;
                        r.Instance.Run(parameter);
                        if (parameter.IsReturn)
                        {
                            return;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception from any action ends the run at that point; it is logged and not
                // passed back to the caller.
                LoggingService<Service>.Error("Zenrolor.ActionService.Service", ex);
            }
        }

        #endregion

    }
}
