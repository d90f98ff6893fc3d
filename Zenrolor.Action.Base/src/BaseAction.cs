/*
 * Gives function steps a shared base for finding the screen they run on, the controls, designer
 * components and data controls on that screen or on every workbench view, plus config reads,
 * message display, logging and a process-wide network type. RunIni stores the runtime parameter
 * that the screen lookups start from. GetThisOwer turns its Sender, or the base control's MCRoot,
 * into an owning screen, and the control walks, type filters, MCKey filters, option filters and id
 * searches all build on that screen's control tree. Walking a form's controls also rebinds each
 * data control to its named data source component, so control lookups have a side effect. The
 * ThisOrAll variants search the current screen first and widen to the workbench views only when
 * that yields nothing or no screen resolves.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Zenrolor.Basic;
using Zenrolor.Codd.Session;
using Zenrolor.Controls.Base;
using Zenrolor.Gui.Workbench;
using Zenrolor.PlugIn.View;
using System.Data;
using System.Reflection;
using ICSharpCode.Core;
using System;

namespace Zenrolor.Action.Base
{
    /// <summary>
    /// 功能步骤基础类,主要提供功能步骤的基本属性和方法
    /// </summary>
    public class BaseAction
    {
        /// <summary>
        /// 运行时参数
        /// </summary>
        private RuntimeParameter _runtimeParameter { get; set; }

        /// <summary>
        /// 是否是第一次运行
        /// </summary>
        private static bool _isFirstRun = true;

                /// <summary>
        /// 网络类型
        /// </summary>
        private static NetTypes _netType = NetTypes.Local;

        /// <summary>
        /// 网络类型(0:本地、1:远程)
        /// </summary>
        public enum NetTypes
        {
            /// <summary>
            /// 本地
            /// </summary>
            Local = 0, 
            /// <summary>
            /// 远程
            /// </summary>
            Net = 1 
        }

        #region 步骤可使用属性、方法

        #region 步骤初始化
        /// <summary>
        /// 运行步骤初始化
        /// </summary>
        /// <param name="runtime"></param>
        public void RunIni(RuntimeParameter runtime)
        {
            // Stored on every call, not just the first, so later lookups use the latest runtime
            // parameter. A null value here makes GetThisOwer return null and the Function*
            // properties return empty strings.
            _runtimeParameter = runtime;

            // _isFirstRun is static, so this block runs once per process across all BaseAction
            // instances, not once per step. If the first call passes a null runtime, the flag is
            // still cleared and the language name and network type are never taken from config;
            // the network type then stays Local.
            if (_isFirstRun)
            {
                //1、步骤流程名称设置，用于语言读取数据
                if (runtime != null)
                {
                    // The language service uses this name to pick the file that Language(i) reads.
                    // Because the block runs only once, a later runtime with a different
                    // ProjectWizardName does not replace it.
                    LanguageService.Instance.ProjectWizardName = runtime.ProjectWizardName;

                    //2、读取全局设置的值
                    string nettype = GetConfigValue("NetType", "0");
                    // Only the exact string "0" means Local; any other value, for example "1", "2"
                    // or a blank, selects Net. The result goes into the static _netType, which
                    // NetType returns and SetGlobalNetType overwrites.
                    if (nettype == "0")
                    {
                        _netType = NetTypes.Local;
                    }
                    else
                    {
                        _netType = NetTypes.Net;
                    }
                }

                _isFirstRun = false;
            }
        }
        #endregion

        #region 界面获取
        /// <summary>
        /// 获取控件所在的窗体，如果无法获取窗体则返回控件本身
        /// </summary>
        /// <param name="control"></param>
        /// <returns></returns>
        private Control getThisForm(Control control)
        {
            // FindForm walks up the parent chain and returns null for a control that sits on no
            // Form; the control itself is then treated as the screen.
            Form frm = control.FindForm();
            if (frm != null)
            {
                return frm;
            }
            return control;
        }

        /// <summary>
        /// 获取当前界面，如果无法获取则返回null
        /// </summary>
        /// <returns></returns>
        public Control GetThisOwer()
        {
            // Resolution order: no runtime or no Sender gives null at once. A Control sender maps
            // to its form, and a ToolStripItem sender maps to the form of the strip that owns it.
            // Otherwise, or when that lookup throws, the runtime's BaseControl.MCRoot is used if
            // it is a Control.
            if (_runtimeParameter == null)
            {
                return null;
            }

            if (_runtimeParameter.Sender == null)
            {
                return null;
            }

            // Any exception in the sender lookup is swallowed so that the MCRoot fallback still
            // runs. For example, a ToolStripItem whose Owner is null makes FindForm throw a
            // NullReferenceException, and control passes to the check below.
            try
            {
                if (_runtimeParameter.Sender is Control)
                {
                    return getThisForm(_runtimeParameter.Sender as Control);
                }
                else if (_runtimeParameter.Sender is ToolStripItem)
                {
                    return getThisForm((_runtimeParameter.Sender as ToolStripItem).Owner);
                }
            }
            catch
            {
            }

            // Reached when Sender is neither a Control nor a ToolStripItem, or when the lookup
            // above threw. The result is MCRoot itself, not the form that holds it.
            if (_runtimeParameter.BaseControl.MCRoot is Control)
            {
                return _runtimeParameter.BaseControl.MCRoot as Control;
            }

            return null;
        }

        /// <summary>
        /// 根据窗口设计器获取所有系统界面
        /// </summary>
        /// <returns></returns>
        private List<Control> GetAllForm()
        {
            List<Control> list = new List<Control>();

            // Only workbench views that are themselves Forms are kept. Other IWorkbenchWindow
            // implementations are skipped, so their controls and components never appear in the
            // all-forms searches.
            List<IWorkbenchWindow> frmlist = WorkbenchSingleton.Workbench.GetCustomerViews();
            foreach (IWorkbenchWindow iform in frmlist)
            {
                Form frm = iform as Form;
                if (frm != null)
                {
                    list.Add(frm);
                }
            }

            return list;
        }

        /// <summary>
        /// 获取配置值
        /// </summary>
        /// <param name="key">键</param>
        /// <param name="defaultValue">默认值</param>
        /// <returns></returns>
        public string GetConfigValue(string key, string defaultValue)
        {
            // Nothing is cached here. OriginalNetType, CurrEquipCode and FarControlType call this
            // on every get, whereas NetType returns the value stored once by RunIni.
            string value = RunSchema.Instance.GetConfigValue(key, defaultValue);
            return value;
        }

        #region 当前界面属性

        /// <summary>
        /// 获取当前界面的GUID，用于权限开规划
        /// </summary>
        public string FormGUID
        {
            get
            {
                // Looks the screen up by its control Name in BasForm and runs a new query on each
                // get. No resolved screen, no matching row or a scalar that DataProcessor treats
                // as empty all yield an empty string, while a missing business connection throws.
                Control _this = GetThisOwer();
                if (_this != null)
                {
                    DbHelper _dbHelper = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.business);
                    if (null == _dbHelper) { throw new Exception(LanguageHelper.DataBaseConnectError); }
                    _dbHelper.CommandType = CommandType.Text;
                    string s = "select top 1 GUID from BasForm where FormName = @FormName";
                    _dbHelper.CommandText = s;
                    // ClearParameter runs before AddParameter, so only @FormName is bound to this
                    // command.
                    _dbHelper.ClearParameter();
                    _dbHelper.AddParameter("@FormName", _this.Name);
                    object o = _dbHelper.ToScalar();

                    if (!DataProcessor.IsNullOrEmpty(o))
                    {
                        return o.ToString();
                    }
                    else
                    {
                        return string.Empty;
                    }
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// 获取当前界面的名称，用于权限开规划
        /// </summary>
        public string FormName
        {
            get
            {
                // Name, and Text in FormText below, come from the resolved owner. That owner may
                // be the form, the sending control itself when it has no form, or MCRoot. The
                // result is an empty string when nothing resolves.
                Control _this = GetThisOwer();
                if (_this != null)
                {
                    return _this.Name;
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// 获取当前界面的文本，用于权限开规划
        /// </summary>
        public string FormText
        {
            get
            {
                // Uses the same owner resolution as FormName but returns the caption instead of
                // the name.
                Control _this = GetThisOwer();
                if (_this != null)
                {
                    return _this.Text;
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        #endregion


        #region 当前功能点属性

        /// <summary>
        /// 获取当前功能点的GUID，用于权限开规划
        /// </summary>
        public string FunctionGUID
        {
            get
            {
                if (_runtimeParameter == null)
                {
                    return string.Empty;
                }

                if (_runtimeParameter.Sender == null)
                {
                    return string.Empty;
                }

                // Only a sender that is both a Control and an IPurviewControl counts as a function
                // point. A ToolStripItem or a plain control yields an empty string even when its
                // screen resolves.
                if (_runtimeParameter.Sender is Control && _runtimeParameter.Sender is IPurviewControl)
                {
                    // Each get runs two queries: FormGUID first does its own BasForm lookup. If
                    // that lookup gives an empty string, the BasFormFunction query still runs,
                    // with an empty @FormGUID.
                    string frmGUID = FormGUID;
                    DbHelper _dbHelper = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.business);
                    if (null == _dbHelper) { throw new Exception(LanguageHelper.DataBaseConnectError); }
                    _dbHelper.CommandType = CommandType.Text;
                    string s = "select top 1 GUID from BasFormFunction where FormGUID = @FormGUID and FunctionName = @FunctionName";
                    _dbHelper.CommandText = s;
                    _dbHelper.ClearParameter();
                    _dbHelper.AddParameter("@FormGUID", frmGUID);
                    _dbHelper.AddParameter("@FunctionName", (_runtimeParameter.Sender as Control).Name);
                    object o = _dbHelper.ToScalar();

                    if (!DataProcessor.IsNullOrEmpty(o))
                    {
                        return o.ToString();
                    }
                    else
                    {
                        return string.Empty;
                    }
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// Applies the same Control-and-IPurviewControl test as FunctionGUID but needs no database.
        /// It returns the sender's Name, or an empty string for a missing runtime, a missing sender
        /// or any other kind of sender.
        /// </summary>
        public string FunctionName
        {
            get
            {
                if (_runtimeParameter == null)
                {
                    return string.Empty;
                }

                if (_runtimeParameter.Sender == null)
                {
                    return string.Empty;
                }

                if (_runtimeParameter.Sender is Control && _runtimeParameter.Sender is IPurviewControl)
                {
                    return (_runtimeParameter.Sender as Control).Name;
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Counterpart of FunctionName that returns the sender's Text, with the same empty-string
        /// cases.
        /// </summary>
        public string FunctionText
        {
            get
            {
                if (_runtimeParameter == null)
                {
                    return string.Empty;
                }

                if (_runtimeParameter.Sender == null)
                {
                    return string.Empty;
                }

                if (_runtimeParameter.Sender is Control && _runtimeParameter.Sender is IPurviewControl)
                {
                    return (_runtimeParameter.Sender as Control).Text;
                }

                return string.Empty;
            }
        }

        #endregion
        #endregion

        #region 本界面所有控件、全部系统界面所有控件

        /// <summary>
        /// 根据过程，获取某界面下所有被设计组件
        /// </summary>
        /// <returns></returns>
        private List<Component> getFormComponents(Control form)
        {
            List<Component> list = new List<Component>();

            IContainer container = form.Container;

            // A null container ends the lookup here with an empty list, before the reflective read
            // below can run.
            if (container == null)
            {
                return list;
            }

            //非窗体容器类需要使用到反射
            PropertyInfo p = form.GetType().GetProperty("Container");
            // When the runtime type exposes a public property named Container, its value, cast
            // with as, replaces the one read above.
            if (p != null)
            {
                container = p.GetValue(form, null) as IContainer;
            }

            // Components are copied in the container's order into a new list, so later changes to
            // the container do not alter the returned list.
            foreach (Component c in container.Components)
            {
                list.Add(c);
            }

            return list;
        }

        /// <summary>
        /// 根据过程，获取系统界面的所有数据组件
        /// </summary>
        /// <returns></returns>
        private List<Component> getAllFormAllComponents()
        {
            // Joins each workbench form's components in view order without removing duplicates.
            // GetAllFormAllComponents does the de-duplication.
            List<Component> list = new List<Component>();
            List<Control> frmlist = GetAllForm();
            foreach (Control frm in frmlist)
            {
                List<Component> _clist = getFormComponents(frm);
                for (int i = 0; i < _clist.Count; i++)
                {
                    list.Add(_clist[i]);
                }
            }

            return list;
        }

        /// <summary>
        /// 获取当前界面的所有组件
        /// </summary>
        /// <returns></returns>
        protected List<Component> GetThisFormAllComponents()
        {
            List<Component> list = new List<Component>();
            Control owner = GetThisOwer();

            // When no owner resolves, the result is an empty list rather than null, so callers can
            // iterate it without a check.
            if (owner != null)
            {
                list = getFormComponents(owner);
            }

            return list;
        }
        /// <summary>
        /// 获取系统界面的所有组件
        /// </summary>
        /// <returns></returns>
        protected List<Component> GetAllFormAllComponents()
        {
            List<Component> list = new List<Component>();
            List<Component> clist = new List<Component>();
            // Components of the current screen come first, then those of the other workbench forms.
            Control owner = GetThisOwer();
            if (owner != null)
            {
                clist = getFormComponents(owner);
            }

            foreach (Component c in clist)
            {
                list.Add(c);
            }

            clist.Clear();
            clist = getAllFormAllComponents();
            foreach (Component c in clist)
            {
                // Contains uses Equals, so a component found both on the current screen and among
                // the workbench views is listed once, at its leading position. This happens, for
                // example, when the current screen is itself a workbench view.
                if (!list.Contains(c))
                {
                    list.Add(c);
                }
            }

            return list;
        }

        /// <summary>
        /// 获取正确的组件：当前页面的数据组件获取，或是系统界面下所有数据组件
        /// </summary>
        /// <returns></returns>
        protected List<Component> GetThisOrAllFormAllComponents()
        {
            List<Component> list = new List<Component>();
            Control owner = GetThisOwer();
            // Unlike GetAllFormAllComponents, this is either/or. A resolved owner returns only its
            // own components, even when that list is empty, and the workbench-wide list is used
            // only when no owner resolves.
            if (owner != null)
            {
                list = getFormComponents(owner);
            }
            else
            {
                list = getAllFormAllComponents();
            }
            return list;
        }

        #region [委托]
        /// <summary>
        /// 获取当前界面下的所有组件[兼容elcConfig中使用]
        /// </summary>
        /// <returns></returns>
        public List<Component> GetAllComponents()
        {
            return GetThisFormAllComponents();
        }

        #endregion

        /// <summary>
        /// 根据过程，递归获取某控件及其所有子控件
        /// </summary>
        /// <returns></returns>
        private void getFormAllControls(Control control, ref List<Control> all)
        {
            // Adds the control before recursing into its Controls collection, so the list is
            // depth-first with each parent ahead of its children. For example, a form F holding
            // panel P, which holds button B, gives F, P, B.
            all.Add(control);
            foreach (Control c in control.Controls)
            {
                getFormAllControls(c, ref all);
            }
        }
        /// <summary>
        /// 根据过程，获取某界面的所有控件
        /// </summary>
        /// <returns></returns>
        private List<Control> getFormAllControls(Control frm)
        {
            // Besides collecting controls, this rebinds data controls. Every control lookup built
            // on it, by id, by type, by MCKey or by option, therefore also refreshes MCDataSource
            // on the scanned forms.
            List<Control> list = new List<Control>();
            if (frm != null)
            {
                list.Add(frm);
                foreach (Control c in frm.Controls)
                {
                    getFormAllControls(c, ref list);
                }
            }

            //控件DataSource重新绑定
            List<Component> clist = getFormComponents(frm);
            foreach (Control control in list)
            {
                if (control is IBaseControl)
                {
                    IBaseControl icontrol = control as IBaseControl;
                    // Only data controls that name a data source are rebound. The component's
                    // designer Site name is matched against MCDataSourceID ignoring case, and the
                    // first MCDataSource that matches wins. For example, MCDataSourceID "dsOrder"
                    // binds the component sited as "DSORDER". A control with no matching component
                    // keeps its previous MCDataSource.
                    if (icontrol.IsDbControl && !string.IsNullOrWhiteSpace(icontrol.MCDataSourceID))
                    {
                        foreach (Component component in clist)
                        {
                            MCDataSource mcdsource = component as MCDataSource;
                            if (mcdsource != null)
                            {
                                if (component.Site.Name.Equals(icontrol.MCDataSourceID, StringComparison.CurrentCultureIgnoreCase))
                                {
                                    icontrol.MCDataSource = mcdsource;
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            return list;
        }

        /// <summary>
        /// 根据过程，获取所有系统界面的所有控件
        /// </summary>
        /// <returns></returns>
        private List<Control> getAllFormAllControls(Control _this)
        {
            List<Control> list = new List<Control>();
            List<Control> frmlist = GetAllForm();
            foreach (Control frm in frmlist)
            {
                // The current screen is skipped by Equals because GetAllFormAllControls adds it
                // first. With a null _this, no form is skipped.
                if (!frm.Equals(_this))
                {
                    List<Control> _clist = getFormAllControls(frm);
                    for (int i = 0; i < _clist.Count; i++)
                    {
                        list.Add(_clist[i]);
                    }
                }
            }

            return list;
        }

        /// <summary>
        /// 获取当前界面的所有控件
        /// </summary>
        /// <returns></returns>
        protected List<Control> GetThisFormAllControls()
        {
            List<Control> list = new List<Control>();
            Control owner = GetThisOwer();

            if (owner != null)
            {
                list = getFormAllControls(owner);
            }

            return list;
        }

        /// <summary>
        /// 获取系统界面的所有控件
        /// </summary>
        /// <returns></returns>
        protected List<Control> GetAllFormAllControls()
        {
            List<Control> list = new List<Control>();
            List<Control> clist = new List<Control>();
            Control owner = GetThisOwer();
            if (owner != null)
            {
                clist = getFormAllControls(owner);
            }

            // The current screen's controls lead the list, followed by those of every workbench
            // form other than the owner.
            foreach (Control c in clist)
            {
                list.Add(c);
            }

            clist.Clear();
            clist = getAllFormAllControls(owner);
            foreach (Control c in clist)
            {
                list.Add(c);
            }

            return list;
        }

        /// <summary>
        /// 获取正确的控件：当前页面的控件获取，或是系统界面下所有控件
        /// </summary>
        /// <returns></returns>
        protected List<Control> GetThisOrAllFormAllControls()
        {
            List<Control> list = new List<Control>();
            Control owner = GetThisOwer();
            // Either/or, like the component version: the owner's tree is used when it resolves.
            // Otherwise every workbench form's tree is used, and since owner is null here, nothing
            // is skipped.
            if (owner != null)
            {
                list = getFormAllControls(owner);
            }
            else
            {
                list = getAllFormAllControls(owner);
            }
            return list;
        }

        #region [委托]
        /// <summary>
        /// 获取当前界面下的所有控件[兼容elcConfig中使用]
        /// </summary>
        /// <returns></returns>
        public List<Control> GetAllControls()
        {
            return GetThisFormAllControls();
        }
        #endregion
        #endregion

        #region 本界面、全部系统界面，id获取Control控件
        /// <summary>
        /// 根据控件ID，获取当前界面包括子控件的一个控件
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        protected Control GetThisFormControlById(string id)
        {
            Control c = null;
            // Returns the first Name match ignoring case, in depth-first order, so the form's own
            // name matches before any child. The result is null when nothing matches or no owner
            // resolves.
            foreach (Control _c in GetThisFormAllControls())
            {
                if (_c.Name.Equals(id, StringComparison.CurrentCultureIgnoreCase))
                {
                    c = _c;
                    break;
                }
            }
            return c;
        }
        /// <summary>
        /// 根据控件ID，获取系统界面包括子控件的所有控件
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        protected List<Control> GetAllFormControlById(string id)
        {
            List<Control> list = new List<Control>();
            // Collects every match across the current screen and the other workbench forms, since
            // the same Name can occur on several forms. The list is empty when none match.
            foreach (Control _c in GetAllFormAllControls())
            {
                if (_c.Name.Equals(id, StringComparison.CurrentCultureIgnoreCase))
                {
                    list.Add(_c);
                }
            }

            return list;
        }
        /// <summary>
        /// 根据控件ID，优先获取当前页面包括子控件的控件，如果获取失败则返回系统界面包括子控件的所有对应控件
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        protected List<Control> GetThisOrAllFormControlById(string id)
        {
            List<Control> list = new List<Control>();
            // The current screen wins: a hit there returns a single-element list. Otherwise the
            // workbench-wide search runs, which rescans the current screen but finds nothing new
            // there.
            Control c = GetThisFormControlById(id);
            if (c != null)
            {
                list.Add(c);
                return list;
            }
            else
            {
                List<Control> tlist = GetAllFormControlById(id);
                foreach (Control _c in tlist)
                {
                    list.Add(_c);
                }
                return list;
            }
        }

        #region [委托]

        /// <summary>
        /// 兼容elcConfig中使用[兼容低版本，低版本只取一个控件]
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public List<Control> GetControlsById(string id)
        {
            return GetThisOrAllFormControlById(id);
        }

        /// <summary>
        /// 兼容elcConfig中使用[兼容低版本，低版本只取一个控件]
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public Control GetControlById(string id)
        {
            // Unlike GetControlsById, this stays on the current screen and returns null instead of
            // widening the search.
            return GetThisFormControlById(id);
        }
        #endregion
        #endregion

        #region 本界面、全部系统界面，获取某类型控件

        /// <summary>
        /// Filters by runtime type with is, so T may be an interface such as IBaseControl or
        /// IPurviewControl. Order follows the input list, and entries that do not match are
        /// dropped.
        /// </summary>
        private List<T> getTControls<T>(List<Control> clist)
        {
            List<T> list = new List<T>();
            foreach (Object obj in clist)
            {
                if (obj is T)
                {
                    list.Add((T)obj);
                }
            }

            return list;
        }
        /// <summary>
        /// 获取当前界面中指定的控件
        /// 如获取当前界面中所有的MCButton
        /// List<MCButton> buttons = GetThisFormAllTControls<MCButton>();
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        protected List<T> GetThisFormAllTControls<T>()
        {
            return getTControls<T>(GetThisFormAllControls());
        }

        /// <summary>
        /// 获取整个系统界面中指定的控件
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        protected List<T> GetAllFormAllTControls<T>()
        {
            return getTControls<T>(GetAllFormAllControls());
        }

        /// <summary>
        /// 获取当前界面中指定的控件，如果为0则返回整个系统界面中的指定控件
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        protected List<T> GetThisOrAllFormAllTControls<T>()
        {
            List<T> list = new List<T>();
            list = GetThisFormAllTControls<T>();
            // Falls back only on a zero count. A single matching control on the current screen
            // suppresses the workbench-wide result entirely.
            if (list.Count > 0)
            {
                return list;
            }
            return GetAllFormAllTControls<T>();
        }

        #region [委托]
        /// <summary>
        /// 获取界面上某类型的控件[兼容低版本，如在Release升级中使用到]
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public List<T> GetTControls<T>()
        {
            return GetThisFormAllTControls<T>();
        }
        #endregion
        #endregion

        #region 获取本界面数据控件
        /// <summary>
        /// 获取当前界面所有继承IBaseControl的控件
        /// </summary>
        /// <param name="clist"></param>
        /// <returns></returns>
        private List<IBaseControl> getAllMCControls(List<Control> clist)
        {
            // Gives the same result as getTControls<IBaseControl> applied to the same list.
            List<IBaseControl> list = new List<IBaseControl>();
            foreach (Control control in clist)
            {
                if (control is IBaseControl)
                {
                    list.Add(control as IBaseControl);
                }
            }
            return list;
        }

        /// <summary>
        /// 获取当前界面所有继承IBaseControl的控件
        /// </summary>
        /// <returns></returns>
        protected List<IBaseControl> GetThisFormAllMCControls()
        {
            return getAllMCControls(GetThisFormAllControls());
        }
        /// <summary>
        /// 获取所有界面所有继承IBaseControl的控件
        /// </summary>
        /// <returns></returns>
        protected List<IBaseControl> GetAllFormAllMCControls()
        {
            return getAllMCControls(GetAllFormAllControls());
        }
        /// <summary>
        /// 获取当前界面所有或是所有界面所有继承IBaseControl的控件
        /// </summary>
        /// <returns></returns>
        protected List<IBaseControl> GetThisOrAllFormAllMCControls()
        {
            // Same count-based fallback: the workbench-wide list, which also repeats the current
            // screen, is used only when the current screen has no IBaseControl at all.
            List<IBaseControl> list = GetThisFormAllMCControls();
            if (list.Count > 0)
            {
                return list;
            }

            return GetAllFormAllMCControls();
        }

        #region [委托]
        /// <summary>
        /// 获取界面中所有MC控件[兼容3.5的elcConfig中的IBaseControl使用]
        /// </summary>
        /// <returns></returns>
        public List<IBaseControl> GetAllMCControls()
        {
            return GetThisFormAllMCControls();
        }

        #endregion
        #endregion

        #region 本界面id获取IBaseControl数据控件

        private List<IBaseControl> getMCControlByKey(string key, List<IBaseControl> clist)
        {
            List<IBaseControl> list = new List<IBaseControl>();
            // Without a runtime Sender the result is empty even when clist has matches, so key
            // lookups need a RunIni call with a non-null Sender first. Controls with a null MCKey
            // are skipped, and the match ignores case; for example, key "ShowMsgControl" matches
            // MCKey "showmsgcontrol".
            if (_runtimeParameter != null && _runtimeParameter.Sender != null)
            {
                foreach (IBaseControl control in clist)
                {
                    if (control.MCKey != null && control.MCKey.Equals(key, StringComparison.CurrentCultureIgnoreCase))
                    {
                        list.Add(control);
                    }
                }
            }

            return list;
        }

        /// <summary>
        /// 根据控件MCKey,获取当前界面包括子控件的已继承IBaseControl的数据控件
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        protected List<IBaseControl> GetThisFormMCControlByKey(string key)
        {
            return getMCControlByKey(key, GetThisFormAllMCControls());
        }
        /// <summary>
        /// 根据控件MCKey，获取系统界面包括子控件的已继承IBaseControl的数据控件
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        protected List<IBaseControl> GetAllFormMCControlByKey(string key)
        {
            return getMCControlByKey(key, GetAllFormAllMCControls());
        }
        /// <summary>
        /// 根据控件MCKey，优先获取当前页面包括子控件的已继承IBaseControl的数据控件，如果获取失败则返回系统界面包括子控件的所有对应已继承IBaseControl的数据控件
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        protected List<IBaseControl> GetThisOrAllFormMCControlByKey(string key)
        {
            // Widens to all workbench forms only when the current screen has no control with this
            // key.
            List<IBaseControl> list = GetThisFormMCControlByKey(key);
            if (list.Count > 0)
            {
                return list;
            }
            else
            {
                return GetAllFormMCControlByKey(key);
            }
        }

        #region [委托]

        /// <summary>
        /// 兼容elcConfig中使用[兼容3.0.x]
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public List<IBaseControl> GetMCControlByKey(string key)
        {
            return GetThisFormMCControlByKey(key);
        }

        #endregion
        #endregion

        #region 本界面、全部系统界面，获取DbOptionType的数据控件

        private List<IBaseControl> getAllMCControlsByOption(DbOptionTypes dbopttype, List<IBaseControl> clist)
        {
            List<IBaseControl> list = new List<IBaseControl>();
            foreach (IBaseControl control in clist)
            {
                // Uses exact enum equality, so asking for Query does not return QueryAndModify
                // controls. DbOptionTypesIsQuery and DbOptionTypesIsModify apply the wider test.
                if (control.DbOptionType == dbopttype)
                {
                    list.Add(control);
                }
            }
            return list;
        }

        /// <summary>
        /// 获取当前界面所有继承IBaseControl的数据控件
        /// </summary>
        /// <returns></returns>
        protected List<IBaseControl> GetThisFormAllMCControlsByOption(DbOptionTypes dbopttype)
        {
            return getAllMCControlsByOption(dbopttype, GetThisFormAllMCControls());
        }
        /// <summary>
        /// 获取所有界面所有继承IBaseControl的数据控件
        /// </summary>
        /// <returns></returns>
        protected List<IBaseControl> GetAllFormAllMCControlsByOption(DbOptionTypes dbopttype)
        {
            return getAllMCControlsByOption(dbopttype, GetAllFormAllMCControls());
        }
        /// <summary>
        /// 获取当前界面所有或是所有界面所有继承IBaseControl的数据控件
        /// </summary>
        /// <returns></returns>
        protected List<IBaseControl> GetThisOrAllFormMCControlsByOption(DbOptionTypes dbopttype)
        {
            List<IBaseControl> list = GetThisFormAllMCControlsByOption(dbopttype);
            if (list.Count > 0)
            {
                return list;
            }

            return GetAllFormAllMCControlsByOption(dbopttype);
        }

        #region [委托]
        /// <summary>
        /// 获取界面中所有MC控件[兼容3.5中的IBaseControl使用]
        /// </summary>
        /// <returns></returns>
        public List<IBaseControl> GetAllMCControlsByOption(DbOptionTypes dbopttype)
        {
            return GetThisFormAllMCControlsByOption(dbopttype);
        }

        #endregion
        #endregion

        #region 获取功能步骤控件列表
        /// <summary>
        /// 获取当前界面所有权限控件
        /// </summary>
        /// <returns></returns>
        public List<IPurviewControl> GetAllMCPurviewControls()
        {
            List<IPurviewControl> list = new List<IPurviewControl>();
            // Covers the current screen only, with no workbench fallback, and triggers the same
            // data-source rebinding as the other control walks.
            foreach (Control control in GetThisFormAllControls())
            {
                if (control is IPurviewControl)
                {
                    list.Add(control as IPurviewControl);
                }
            }
            return list;
        }
        #endregion

        #region 控件常用方法

        /// <summary>
        /// 判断控件的数据库操作词海否是查询，注：请在RunIni方法后调用此方法
        /// 1、当功能步骤结果为“所有数据控件”时，可使用控件执行功能步骤
        /// 2、当功能步骤结果为“查询数据控件”时，可使用控件执行功能步骤 
        /// </summary>
        /// <param name="baseControl"></param>
        /// <returns></returns>
        public bool DbOptionTypesIsQuery(IBaseControl baseControl)
        {
            // QueryAndModify counts as both query and modify, so a control with that option passes
            // this test and DbOptionTypesIsModify as well.
            return baseControl.DbOptionType == DbOptionTypes.Query || baseControl.DbOptionType == DbOptionTypes.QueryAndModify;
        }

        /// <summary>
        /// 判断控件的数据库操作是否是修改或删除，注：请在RunIni方法后调用此方法
        /// 1、当功能步骤结果为“所有数据控件”时，可使用控件执行功能步骤
        /// 2、当功能步骤结果为“修改数据控件”时，可使用控件执行功能步骤 
        /// </summary>
        /// <param name="baseControl"></param>
        /// <returns></returns>
        public bool DbOptionTypesIsModify(IBaseControl baseControl)
        {
            return baseControl.DbOptionType == DbOptionTypes.Modify || baseControl.DbOptionType == DbOptionTypes.QueryAndModify;
        }
        #endregion

        #region 常用逻辑功能
        /// <summary>
        /// 显示信息，优先匹配已设计显示信息控件[MCKey="ShowMsgControl"]
        /// </summary>
        /// <param name="msg"></param>
        public void ShowMsg(string msg, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            // Message controls take priority. If the current screen has any data control keyed
            // ShowMsgControl, msg is written to every one of them, and blank text clears them. No
            // dialog appears in that case, so caption, buttons and icon are ignored. Because the
            // key lookup needs a runtime Sender, the dialog path is taken whenever there is none.
            List<IBaseControl> list = GetThisFormMCControlByKey("ShowMsgControl");
            if (list.Count == 0)
            {
                // On the dialog path a blank or whitespace message shows nothing, and the
                // MessageBox result is discarded.
                if (!string.IsNullOrWhiteSpace(msg))
                {
                    MessageBox.Show(msg, caption, buttons, icon);
                }
            }
            else
            {
                foreach (IBaseControl control in list)
                {
                    control.MCValue = msg;
                }
            }
        }

        /// <summary>
        /// 显示信息，优先匹配已设计显示信息控件[MCKey="ShowMsgControl"]
        /// </summary>
        /// <param name="msg"></param>
        public void ShowMsg(string msg)
        {
            // The caption comes from a resource string passed through StringParser.Parse, which
            // expands any ${...} tags in it. The dialog has only an OK button and no icon.
            string caption = StringParser.Parse(ResourceService.GetString("Zenrolor_Dialog_Caption"));
            ShowMsg(msg, caption, MessageBoxButtons.OK, MessageBoxIcon.None);
        }

        /// <summary>
        /// 获取多语言，读取Config/Language中主步骤选定的文件
        /// </summary>
        /// <param name="i"></param>
        /// <returns></returns>
        public String Language(int i)
        {
            // Reads entry i from the language service, whose file choice follows the
            // ProjectWizardName set by the first RunIni.
            return LanguageService.Instance.Read(i);
        }

        #region [委托]
        /// <summary>
        /// 记录调试日志
        /// </summary>
        /// <param name="message"></param>
        public void LogDebug(object message)
        {
            // These wrappers forward straight to ICSharpCode.Core's LoggingService, so level
            // filtering and output follow its configuration. The Formatted variants pass format
            // and args on without formatting them here.
            LoggingService.Debug(message);
        }
        /// <summary>
        /// 记录调试日志
        /// </summary>
        /// <param name="format"></param>
        /// <param name="args"></param>
        public void LogDebugFormatted(string format, params object[] args)
        {
            LoggingService.DebugFormatted(format, args);
        }

        /// <summary>
        /// 记录信息日志
        /// </summary>
        /// <param name="message"></param>
        public void LogInfo(object message)
        {
            LoggingService.Info(message);
        }
        /// <summary>
        /// 记录信息日志
        /// </summary>
        /// <param name="format"></param>
        /// <param name="args"></param>
        public void LogInfoFormatted(string format, params object[] args)
        {
            LoggingService.InfoFormatted(format, args);
        }

        /// <summary>
        /// 记录警告日志
        /// </summary>
        /// <param name="message"></param>
        public void LogWarn(object message)
        {
            LoggingService.Warn(message);
        }
        /// <summary>
        /// 记录警告日志
        /// </summary>
        /// <param name="message"></param>
        /// <param name="exception"></param>
        public void LogWarn(object message, Exception exception)
        {
            LoggingService.Warn(message, exception);
        }
        /// <summary>
        /// 记录警告日志
        /// </summary>
        /// <param name="format"></param>
        /// <param name="args"></param>
        public void LogWarnFormatted(string format, params object[] args)
        {
            LoggingService.WarnFormatted(format, args);
        }

        /// <summary>
        /// 记录错误日志
        /// </summary>
        /// <param name="message"></param>
        public void LogError(object message)
        {
            LoggingService.Error(message);
        }

        /// <summary>
        /// 记录错误日志
        /// </summary>
        /// <param name="message"></param>
        /// <param name="exception"></param>
        public void LogError(object message, Exception exception)
        {
            LoggingService.Error(message, exception);
        }
        /// <summary>
        /// 记录错误日志
        /// </summary>
        /// <param name="format"></param>
        /// <param name="args"></param>
        public void LogErrorFormatted(string format, params object[] args)
        {
            LoggingService.ErrorFormatted(format, args);
        }

        /// <summary>
        /// 记录Fatal日志
        /// </summary>
        /// <param name="message"></param>
        public void LogFatal(object message)
        {
            LoggingService.Fatal(message);
        }

        /// <summary>
        /// 记录Fatal日志
        /// </summary>
        /// <param name="message"></param>
        /// <param name="exception"></param>
        public void LogFatal(object message, Exception exception)
        {
            LoggingService.Fatal(message, exception);
        }
        /// <summary>
        /// 记录Fatal日志
        /// </summary>
        /// <param name="format"></param>
        /// <param name="args"></param>
        public void LogFatalFormatted(string format, params object[] args)
        {
            LoggingService.FatalFormatted(format, args);
        }
        #endregion

        #region [属性]
        /// <summary>
        /// 获取调试日志记录状态
        /// </summary>
        public bool IsLogDebugEnabled
        {
            get
            {
                // These let a step check a level before building a costly log message. Each get
                // asks LoggingService again.
                return LoggingService.IsDebugEnabled;
            }
        }

        /// <summary>
        /// 获取信息日志记录状态
        /// </summary>
        public bool IsLogInfoEnabled
        {
            get
            {
                return LoggingService.IsInfoEnabled;
            }
        }

        /// <summary>
        /// 获取警告日志记录状态
        /// </summary>
        public bool IsLogWarnEnabled
        {
            get
            {
                return LoggingService.IsWarnEnabled;
            }
        }

        /// <summary>
        /// 获取错误日志记录状态
        /// </summary>
        public bool IsLogErrorEnabled
        {
            get
            {
                return LoggingService.IsErrorEnabled;
            }
        }

        /// <summary>
        /// 获取致命日志记录状态
        /// </summary>
        public bool IsLogFatalEnabled
        {
            get
            {
                return LoggingService.IsFatalEnabled;
            }
        }
        #endregion
        #endregion

        #region 网络类型

        /// <summary>
        /// 获取系统当前网络类型
        /// </summary>
        public NetTypes NetType
        {
            get
            {
                // Returns the static value shared by every instance. It is set from config by the
                // first RunIni and changed by SetGlobalNetType, so a change made by one step is
                // seen by all later steps.
                return _netType;
            }
        }

        /// <summary>
        /// 获取系统全局网络类型
        /// </summary>
        public NetTypes OriginalNetType
        {
            get 
            {
                //2、读取全局设置的值
                string nettype = GetConfigValue("NetType", "0");
                // Re-reads NetType from config on each get with the same rule as RunIni, where
                // only "0" means Local. After SetGlobalNetType it can therefore differ from
                // NetType, and it can be passed to SetGlobalNetType to restore the configured
                // type.
                if (nettype == "0")
                {
                    return NetTypes.Local;
                }
                else
                {
                    return NetTypes.Net;
                }
            }
        }

        /// <summary>
        /// 设置系统当前网络类型
        /// </summary>
        /// <param name="netType"></param>
        public void SetGlobalNetType(NetTypes netType)
        {
            // Changes only the in-memory static value; the config is not written. RunIni does not
            // read the config again, so this value holds until the next call here.
            _netType = netType;
        }

        #endregion

        #region 当前系统头机号
        /// <summary>
        /// 当前系统头机号
        /// </summary>
        public string CurrEquipCode
        {
            get
            {
                // Read from config on every get, with an empty string as the default.
                string value = GetConfigValue("EquipCode", string.Empty);
                return value;
            }
        }
        #endregion

        #region 当前系统远控类型
        /// <summary>
        /// 当前系统远控类型(0:本地生产1:远控第一版)
        /// </summary>
        public int FarControlType
        {
            get
            {
                // Convert.ToInt32 throws FormatException when the config text is not an integer
                // and OverflowException when it exceeds the Int32 range. Nothing here catches
                // either exception.
                int value = Convert.ToInt32(GetConfigValue("FarControlType", "0"));
                return value;
            }
        }
        #endregion

        #endregion
    }
}
