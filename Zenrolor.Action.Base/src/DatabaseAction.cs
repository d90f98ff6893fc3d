/*
 * Gathers the data-source components and data-bound controls of the current form or of all forms,
 * pairs each control with its data source, and looks controls up by key. It also builds DbHelper
 * instances through DataSourceFactory.Instance, which it uses to create missing tables and columns
 * and to run stored procedures. Component and control lists come from the base class
 * (GetThisFormAllComponents, GetAllFormAllMCControls and the like), and every call rebuilds its
 * lists from them because the class keeps no fields. Most lookups come in three forms: this form,
 * all forms, and "ThisOrAll", which falls back to all forms only when the current form gives an
 * empty list. The public entry points mostly use the this-form form, but GetDbMCControlByKey uses
 * the fallback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Windows.Forms;
using System.ComponentModel;

using Zenrolor.Action.Base;
using Zenrolor.Controls.Base;
using Zenrolor.Basic;
using Zenrolor.Codd.Session;


namespace Zenrolor.Action.Base
{
    /// <summary>
    /// Action base class that adds data-source lookup, schema synchronisation and stored-procedure
    /// helpers on top of BaseAction.
    /// </summary>
    public class DatabaseAction : BaseAction
    {

        #region Action的基本方法
        /// <summary>
        /// Because this is declared with new rather than override, a call made through a BaseAction
        /// reference runs the base method directly, and this one runs only through a
        /// DatabaseAction-typed reference; either way it only forwards the runtime parameter.
        /// </summary>
        public new void RunIni(RuntimeParameter runtime)
        {
            base.RunIni(runtime);
        }

        #endregion

        #region 获取数据源

        /// <summary>
        /// 获取这个窗体开发的DbMCSource
        /// </summary>
        /// <param name="clist">控件列表</param>
        /// <returns></returns>
        private List<DbMCSource> getAllDbMCSources(List<Component> clist)
        {
            // Each qualifying component is wrapped in a fresh DbMCSource, so two calls return
            // different wrapper objects for the same component.
            List<DbMCSource> lstDbMCSource = new List<DbMCSource>();
            foreach (var item in clist)
            {
                // Only MCDataSource components with a non-blank site name are kept; that site name
                // is what getAllDbMCControlsByOption later compares with a control's
                // MCDataSourceID.
                if (item is MCDataSource && !string.IsNullOrWhiteSpace(item.Site.Name))
                {
                    lstDbMCSource.Add(new DbMCSource(item as MCDataSource));
                }
            }
            return lstDbMCSource;
        }

        /// <summary>
        /// 获取这个窗体开发的DbMCSource
        /// </summary>
        /// <returns></returns>
        protected List<DbMCSource> GetThisFormAllDbMCSources()
        {
            return getAllDbMCSources(GetThisFormAllComponents());
        }

        /// <summary>
        /// 获取所有窗体的DbMCSource
        /// </summary>
        /// <returns></returns>
        protected List<DbMCSource> GetAllFormAllDbMCSources()
        {
            return getAllDbMCSources(GetAllFormAllComponents());
        }

        /// <summary>
        /// 优先获取这个窗体开发的DbMCSource，如果不存在就获取所有窗体的DbMCSource
        /// </summary>
        /// <returns></returns>
        protected List<DbMCSource> GetThisOrAllFormAllDbMCSources()
        {
            // The current form takes priority: the all-forms scan runs only when this form has no
            // data source at all.
            List<DbMCSource> lstDbMCSource = GetThisFormAllDbMCSources();
            if (lstDbMCSource.Count > 0)
            {
                return lstDbMCSource;
            }
            return GetAllFormAllDbMCSources();
        }

        /// <summary>
        /// 获取这个窗体开发的DbMCSource
        /// </summary>
        /// <returns></returns>
        public List<DbMCSource> GetAllDbMCSources()
        {
            // Public entry point limited to the current form, with no fall back to other forms.
            return GetThisFormAllDbMCSources();
        }

        #endregion

        #region 获取数据交互控件

        /// <summary>
        /// 获取数据交互控件
        /// </summary>
        /// <param name="lstDbMCSource">数据源</param>
        /// <param name="lstControl">控件</param>
        /// <returns></returns>
        private List<DbMCControl> getAllDbMCControls(List<DbMCSource> lstDbMCSource, List<IBaseControl> lstControl)
        {
            // Builds the list in two passes: first every data-bound control is paired with the
            // source it names, then unpaired controls are matched by design source and table.
            List<DbMCControl> lstDbMCControl = new List<DbMCControl>();
            DbMCSource dataSource;
            foreach (var item in lstControl)
            {
                // Only controls reporting IsDbControl are wrapped; all others are skipped
                // entirely.
                if (item.IsDbControl)
                {
                    dataSource = null;
                    // A control with a blank MCDataSourceID skips the direct lookup and relies
                    // only on the second pass.
                    if (!string.IsNullOrWhiteSpace(item.MCDataSourceID))
                    {
                        //在控件中，寻找开发时使用的MCDataSource控件
                        foreach (DbMCSource data in lstDbMCSource)
                        {
                            // The direct match compares the wrapped MCDataSource object with the
                            // control's MCDataSource and stops at the first hit.
                            if (data.MCDataSource.Equals(item.MCDataSource))
                            {
                                dataSource = data;
                                break;
                            }
                        }
                    }
                    // The control is added even when no source was found, so its DbMCSource can
                    // still be null here and after the second pass.
                    lstDbMCControl.Add(new DbMCControl(dataSource, item));
                }
            }
            // 如果这个控件没有找到MCDataSource，就自己找
            foreach (DbMCControl control in lstDbMCControl)
            {
                if (control.DbMCSource == null)
                {
                    foreach (DbMCSource data in lstDbMCSource)
                    {
                        // Both values are compared with ==, which for strings is exact and
                        // case-sensitive. The loop has no break, so when several sources match the
                        // last one in list order wins; for example, two sources with design source
                        // "A" and table "T" leave the control bound to the second.
                        if (control.DesignSource == data.DesignSource && control.DataTable == data.DataTable)
                        {
                            control.DbMCSource = data;
                        }
                    }
                }
            }
            return lstDbMCControl;
        }

        /// <summary>
        /// 获取这个窗体的数据交互控件
        /// </summary>
        /// <returns></returns>
        protected List<DbMCControl> GetThisFormAllDbMCControls()
        {
            // Sources and controls both come from the current form, so a control can only be
            // paired with a source on that form.
            return getAllDbMCControls(GetThisFormAllDbMCSources(), GetThisFormAllMCControls());
        }

        /// <summary>
        /// 获取所有窗体的数据交互控件
        /// </summary>
        /// <returns></returns>
        protected List<DbMCControl> GetAllFormAllDbMCControls()
        {
            // Sources and controls are drawn from all forms together, so a control can be paired
            // with a source on another form.
            return getAllDbMCControls(GetAllFormAllDbMCSources(), GetAllFormAllMCControls());
        }

        /// <summary>
        /// 优先获取数据交互控件
        /// </summary>
        /// <returns></returns>
        protected List<DbMCControl> GetThisOrAllFormAllDbMCControls()
        {
            // Falls back to all forms only when the current form has no data-bound control at all,
            // not when a particular one is missing.
            List<DbMCControl> lstDbMCControl = GetThisFormAllDbMCControls();
            if (lstDbMCControl.Count > 0)
            {
                return lstDbMCControl;
            }
            return GetAllFormAllDbMCControls();
        }

        /// <summary>
        /// 获取这个窗体的数据交互控件
        /// </summary>
        /// <returns></returns>
        public List<DbMCControl> GetAllDbMCControls()
        {
            // Public entry point limited to the current form.
            return GetThisFormAllDbMCControls();
        }


        /// <summary>
        /// Same two-pass pairing as getAllDbMCControls, with two differences: controls are selected
        /// by DbOptionType equal to dbopttype (null entries skipped) instead of IsDbControl, and
        /// the direct lookup compares the source's site name with MCDataSourceID instead of
        /// comparing MCDataSource objects.
        /// </summary>
        private List<DbMCControl> getAllDbMCControlsByOption(DbOptionTypes dbopttype, List<DbMCSource> lstDbMCSource, List<IBaseControl> lstControl)
        {
            List<DbMCControl> lstDbMCControl = new List<DbMCControl>();
            DbMCSource dataSource;
            foreach (var item in lstControl)
            {
                if (item != null && item.DbOptionType == dbopttype)
                {
                    dataSource = null;
                    if (!string.IsNullOrWhiteSpace(item.MCDataSourceID))
                    {
                        //在控件中，寻找开发时使用的MCDataSource控件
                        foreach (DbMCSource data in lstDbMCSource)
                        {
                            // String == here is an exact, case-sensitive comparison of the source
                            // component's site name with the control's MCDataSourceID.
                            if (data.MCDataSource.Site.Name == item.MCDataSourceID)
                            {
                                dataSource = data;
                                break;
                            }
                        }
                    }
                    lstDbMCControl.Add(new DbMCControl(dataSource, item));
                }
            }

            // 如果这个控件没有找到MCDataSource，就自己找
            foreach (DbMCControl control in lstDbMCControl)
            {
                if (control.DbMCSource == null)
                {
                    foreach (DbMCSource data in lstDbMCSource)
                    {
                        // As in the other builder, this loop has no break, so the last source with
                        // the same design source and table wins.
                        if (control.DesignSource == data.DesignSource && control.DataTable == data.DataTable)
                        {
                            control.DbMCSource = data;
                        }
                    }
                }
            }

            return lstDbMCControl;
        }

        protected List<DbMCControl> GetThisFormAllDbMCControlsByOption(DbOptionTypes dbopttype)
        {
            return getAllDbMCControlsByOption(dbopttype, GetThisFormAllDbMCSources(), GetThisFormAllMCControls());
        }

        protected List<DbMCControl> GetAllFormAllDbMCControlsByOption(DbOptionTypes dbopttype)
        {
            return getAllDbMCControlsByOption(dbopttype, GetAllFormAllDbMCSources(), GetAllFormAllMCControls());
        }

        /// <summary>
        /// Fallback happens only when the current form has no control with this option type.
        /// </summary>
        protected List<DbMCControl> GetThisOrAllFormAllDbMCControlsByOption(DbOptionTypes dbopttype)
        {
            List<DbMCControl> lstDbMCControl = GetThisFormAllDbMCControlsByOption(dbopttype);
            if (lstDbMCControl.Count > 0)
            {
                return lstDbMCControl;
            }
            return GetAllFormAllDbMCControlsByOption(dbopttype);
        }

        /// <summary>
        /// Public entry point limited to the current form, with no fallback.
        /// </summary>
        public List<DbMCControl> GetAllDbMCControlsByOption(DbOptionTypes dbopttype)
        {
            return GetThisFormAllDbMCControlsByOption(dbopttype);
        }

        #endregion

        #region 根据控件的Key值获取数据交互控件

        /// <summary>
        /// 获取特定MCKey（格式如 aa.bb.cc）的控件
        /// </summary>
        /// <param name="key">key</param>
        /// <param name="lstDbMCControl">数据控件集合</param>
        /// <returns></returns>
        private List<DbMCControl> getDbMCControlByKey(string key, List<DbMCControl> lstDbMCControl)
        {
            // Compares each control's DbMCKey with the given key, ignoring case under the current
            // culture; controls whose DbMCKey is null never match.
            List<DbMCControl> lstOutControl = new List<DbMCControl>();
            DbMCControlDesignKeyConfig keyconfig = new DbMCControlDesignKeyConfig();
            string[] arraykey = keyconfig.SplitKey(key);
            // A key that SplitKey breaks into three or more parts is rebuilt through the same key
            // config's ToString before comparing; a key with one or two parts is compared exactly
            // as passed.
            if (arraykey.Length > 2)
            {
                key = keyconfig.ToString(arraykey);
            }

            foreach (DbMCControl item in lstDbMCControl)
            {
                if (item.DbMCKey != null && item.DbMCKey.Equals(key, StringComparison.CurrentCultureIgnoreCase))
                {
                    lstOutControl.Add(item);
                }
            }
            return lstOutControl;
        }

        /// <summary>
        /// 获取特定Key的项目控件
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>

        protected List<DbMCControl> GetThisFormDbMCControlByKey(string key)
        {
            // Searches only the current form's data-bound controls.
            return getDbMCControlByKey(key, GetThisFormAllDbMCControls());
        }

        /// <summary>
        /// 获取特定Key的项目控件
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        protected List<DbMCControl> GetAllFormDbMCControlByKey(string key)
        {
            // Searches the data-bound controls of all forms.
            return getDbMCControlByKey(key, GetAllFormAllDbMCControls());
        }
        /// <summary>
        /// 获取特定Key的项目控件
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        protected List<DbMCControl> GetThisOrAllFormDbMCControlByKey(string key)
        {
            // The all-forms search runs only when the current form has no control with this key.
            List<DbMCControl> lstOutControl = GetThisFormDbMCControlByKey(key);
            if (lstOutControl.Count > 0)
            {
                return lstOutControl;
            }
            return GetAllFormDbMCControlByKey(key);
        }

        /// <summary>
        /// 获取特定Key的项目控件
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public List<DbMCControl> GetDbMCControlByKey(string key)
        {
            // Unlike most public lookups here, this one falls back to all forms.
            return GetThisOrAllFormDbMCControlByKey(key);
        }

        /// <summary>
        /// 获取在某个数据库中获取特定Key的项目控件
        /// </summary>
        /// <param name="dbType">数据库DataSourceFactory.Instance.GetDataSourceName(DataSourceFactory.MCDbType dbType)</param>
        /// <param name="key">dbName=库名  key=机型.流水码.模数</param>
        /// <returns></returns>
        private List<DbMCControl> getDbMCControlByKey(DataSourceFactory.MCDbType dbType, string key, List<DbMCControl> lstControl)
        {
            // Qualifies the key with a database name before matching. The name from
            // DataSourceFactory.Instance.GetDataSourceName(dbType) becomes the first part and the
            // split key follows. For example, a key that splits into three parts gives a
            // four-element array: name, then the three parts. That array is always joined back
            // through ToString, whatever the original part count.
            List<DbMCControl> lstOutControl = new List<DbMCControl>();
            DbMCControlDesignKeyConfig keyconfig = new DbMCControlDesignKeyConfig();
            string[] arraykey = keyconfig.SplitKey(key);
            string[] newArraykey = new string[arraykey.Length + 1];
            newArraykey[0] = DataSourceFactory.Instance.GetDataSourceName(dbType);
            for (int i = 0; i < arraykey.Length; i++)
            {
                newArraykey[i + 1] = arraykey[i];
            }
            key = keyconfig.ToString(newArraykey);

            foreach (DbMCControl item in lstControl)
            {
                // Matching is the same as in the single-key overload: null keys are skipped and
                // case is ignored under the current culture.
                if (item.DbMCKey != null && item.DbMCKey.Equals(key, StringComparison.CurrentCultureIgnoreCase))
                {
                    lstOutControl.Add(item);
                }
            }
            return lstOutControl;
        }

        /// <summary>
        /// 获取在某个数据库中获取特定Key的项目控件
        /// </summary>
        /// <param name="dbType">数据库DataSourceFactory.Instance.GetDataSourceName(DataSourceFactory.MCDbType dbType)</param>
        /// <param name="key">dbName=库名  key=机型.流水码.模数</param>
        /// <returns></returns>
        protected List<DbMCControl> GetThisFomrDbMCControlByKey(DataSourceFactory.MCDbType dbType, string key)
        {
            // Searches only the current form's data-bound controls for the database-qualified key.
            return getDbMCControlByKey(dbType, key, GetThisFormAllDbMCControls());
        }

        /// <summary>
        /// 获取在某个数据库中获取特定Key的项目控件
        /// </summary>
        /// <param name="dbType">数据库DataSourceFactory.Instance.GetDataSourceName(DataSourceFactory.MCDbType dbType)</param>
        /// <param name="key">dbName=库名  key=机型.流水码.模数</param>
        /// <returns></returns>
        protected List<DbMCControl> GetAllFomrDbMCControlByKey(DataSourceFactory.MCDbType dbType, string key)
        {
            // Searches the data-bound controls of all forms for the database-qualified key.
            return getDbMCControlByKey(dbType, key, GetAllFormAllDbMCControls());
        }

        /// <summary>
        /// 获取在某个数据库中获取特定Key的项目控件
        /// </summary>
        /// <param name="dbType">数据库DataSourceFactory.Instance.GetDataSourceName(DataSourceFactory.MCDbType dbType)</param>
        /// <param name="key">dbName=库名  key=机型.流水码.模数</param>
        /// <returns></returns>
        protected List<DbMCControl> GetThisOrAllFomrDbMCControlByKey(DataSourceFactory.MCDbType dbType, string key)
        {
            // The all-forms search runs only when the current form yields no match.
            List<DbMCControl> lstOutControl = GetThisFomrDbMCControlByKey(dbType, key);
            if (lstOutControl.Count > 0)
            {
                return lstOutControl;
            }
            return GetAllFomrDbMCControlByKey(dbType, key);
        }

        /// <summary>
        /// 获取在某个数据库中获取特定Key的项目控件
        /// </summary>
        /// <param name="dbType">数据库DataSourceFactory.Instance.GetDataSourceName(DataSourceFactory.MCDbType dbType)</param>
        /// <param name="key">dbName=库名  key=机型.流水码.模数</param>
        /// <returns></returns>
        public List<DbMCControl> GetDbMCControlByKey(DataSourceFactory.MCDbType dbType, string key)
        {
            // Public entry point that falls back to all forms.
            return GetThisOrAllFomrDbMCControlByKey(dbType, key);
        }

        #endregion

        #region 根据控件的Key值获取数据交互控件列表

        /// <summary>
        /// 获取特定MCKey（格式如 aa.bb.cc）的控件
        /// </summary>
        /// <param name="key">key</param>
        /// <param name="lstDbMCControl">数据控件集合</param>
        /// <returns></returns>
        private List<DbMCControl> getDbMCControlByBaseControlKey(string key, List<DbMCControl> lstDbMCControl)
        {
            // Matches the underlying control's own MCKey directly against the key, without
            // splitting or rebuilding it; case is ignored under the current culture and null keys
            // never match.
            List<DbMCControl> lstOutControl = new List<DbMCControl>();
            foreach (DbMCControl item in lstDbMCControl)
            {
                if (item.BaseControl.MCKey != null && item.BaseControl.MCKey.Equals(key, StringComparison.CurrentCultureIgnoreCase))
                {
                    lstOutControl.Add(item);
                }
            }
            return lstOutControl;
        }

        /// <summary>
        /// 获取特定Key的项目控件
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        protected List<DbMCControl> GetThisFormDbMCControlByBaseControlKey(string key)
        {
            // Searches only the current form.
            return getDbMCControlByBaseControlKey(key, GetThisFormAllDbMCControls());
        }

        /// <summary>
        /// 获取特定Key的项目控件
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        protected List<DbMCControl> GetAllFormDbMCControlByBaseControlKey(string key)
        {
            // Searches all forms.
            return getDbMCControlByBaseControlKey(key, GetAllFormAllDbMCControls());
        }

        /// <summary>
        /// 获取特定Key的项目控件
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        protected List<DbMCControl> GetThisOrAllFormDbMCControlByBaseControlKey(string key)
        {
            // The all-forms search runs only when the current form yields nothing.
            List<DbMCControl> lstOutControl = GetThisFormDbMCControlByBaseControlKey(key);
            if (lstOutControl.Count > 0)
            {
                return lstOutControl;
            }
            return GetAllFormDbMCControlByBaseControlKey(key);
        }

        /// <summary>
        /// 获取特定Key的项目控件
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public List<DbMCControl> GetDbMCControlByBaseControlKey(string key)
        {
            // This public method uses only the current form and does not go through the fallback
            // variant.
            return GetThisFormDbMCControlByBaseControlKey(key);
        }

        /// <summary>
        /// 获取获取控件
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public List<IBaseControl> GetComponentContral(string key)
        {
            // Scans every component of all forms and compares its site name with the key exactly
            // and case-sensitively. Data-bound status is not checked.
            List<IBaseControl> lstControl = new List<IBaseControl>();
            foreach (var item in GetAllFormAllComponents())
            {
                if (item.Site.Name == key)
                {
                    // The as cast means a matching component that does not implement IBaseControl
                    // is added as a null entry.
                    lstControl.Add(item as IBaseControl);
                }
            }

            return lstControl;
        }

        #endregion

        #region 获取数据源项目和数据库交互类

        /// <summary>
        /// 获取数据源项目
        /// </summary>
        /// <param name="dbType">数据源类型</param>
        /// <returns></returns>
        public DataSourceItem GetDataSourceItem(DataSourceFactory.MCDbType dbType)
        {
            // Forwards directly to the factory singleton.
            return DataSourceFactory.Instance.GetDataSourceItem(dbType);
        }

        /// <summary>
        /// 返回数据库交互类
        /// </summary>
        /// <param name="item">数据源项</param>
        private DbHelper NewDbHelper(DataSourceItem item)
        {
            // Forwards to the factory. Callers in this class check the result for null before
            // using it.
            return DataSourceFactory.Instance.GetDbHelper(item);
        }

        /// <summary>
        /// 返回数据库交互类
        /// </summary>
        /// <param name="dbName">命名库名</param>
        public DbHelper NewDbHelper(string dbName)
        {
            // The name passed here is a control's or source's DesignSource in SynchroTable and
            // SynchroField.
            return DataSourceFactory.Instance.GetDbHelper(dbName);
        }

        /// <summary>
        /// 返回数据库交互类
        /// </summary>
        /// <param name="dbType">数据库类型</param>
        public DbHelper NewDbHelper(DataSourceFactory.MCDbType dbType)
        {
            // Used by GetProcedureHelper, which treats a null result as a connection failure.
            return DataSourceFactory.Instance.GetDbHelper(dbType);
        }
        #endregion
        #region 同步对应表结构
        /// <summary>
        /// 同步对应表结构
        /// </summary>
        public void SynchroTable()
        {
            // Ensures each data source of the current form has its table in the database. It first
            // checks the system catalog for the table name and creates the table only when nothing
            // is found. Sources with a blank design source or table are skipped, and so are
            // sources for which no helper can be made.
            foreach (DbMCSource MCSource in GetThisFormAllDbMCSources())
            {
                if (!string.IsNullOrWhiteSpace(MCSource.DesignSource) && !string.IsNullOrWhiteSpace(MCSource.DataTable.ToString()))
                {
                    string dbName = MCSource.DesignSource;
                    string dbtable = MCSource.DataTable;
                    // Doubling single quotes lets the table name sit inside the quoted literal of
                    // the catalog query; the unescaped name is still used in the CREATE
                    // statements.
                    string quotedTable = dbtable.Replace("'", "''");
                    DbHelper DbHelper = this.NewDbHelper(dbName);

                    if (DbHelper != null)
                    {
                        // The dialect is chosen from the provider factory's type name: Oracle and
                        // OleDb each get their own catalog query, and any other provider gets this
                        // sysobjects query.
                        string CmdText = "SELECT name FROM sysobjects WHERE name = N'" + quotedTable + "' AND type = 'U'";
                        if (DbHelper.DbSession.ProviderFactory.GetType().FullName.Contains("OracleClientFactory"))
                        {
                            CmdText = "select TNAME as name from tab where TNAME='" + quotedTable + "' and TABTYPE='TABLE'";
                        }
                        else if (DbHelper.DbSession.ProviderFactory.GetType().FullName.Contains("OleDbFactory"))
                        {
                            CmdText = "SELECT MSysObjects.Name as name FROM MsysObjects WHERE (Left([Name],1)<>'~') AND (Left$([Name],4) <> 'Msys') AND (MSysObjects.Type)=1 and MSysObjects.Name='" + quotedTable + "'";
                        }
                        // Clears any parameters left on the helper so the catalog query runs with
                        // none.
                        DbHelper.ClearParameter();
                        DbHelper.CommandText = CmdText;
                        DataTable dt = DbHelper.ToDataTable();
                        // Zero rows means no table of that name was found. The new table gets only
                        // an ObjID auto-numbered primary key, and the data columns are added later
                        // by SynchroField.
                        if (dt.Rows.Count < 1)
                        {
                            // Default form with a bracketed table name, an identity ObjID and a
                            // clustered primary key whose constraint name embeds the table name.
                            CmdText = "CREATE TABLE [" + dbtable + "](" +
                                         "[ObjID] INT IDENTITY(1,1) NOT NULL," +
                                         "CONSTRAINT PK_ObjID_IN" + dbtable + "_IDENTITY PRIMARY KEY CLUSTERED([ObjID] ASC)" +
                                    ");";
                            if (DbHelper.DbSession.ProviderFactory.GetType().FullName.Contains("OracleClientFactory"))
                            {
                                // For Oracle the statement creates a sequence, the table and a
                                // before-insert trigger that takes ObjID from the sequence; each
                                // {0} is replaced with the table name by the Format call below.
                                CmdText = @"CREATE SEQUENCE seq_{0};
                                   CREATE TABLE {0}(ObjID INT primary key);
                                   CREATE OR REPLACE TRIGGER tri_{0}_insert
                                      before insert on userinfo  
                                      for each row
                                    declare
                                    begin
                                      select seq_{0}.nextval into :NEW.ObjID from dual;
                                    end tri_userInfo_insert;";
                                CmdText = string.Format(CmdText, dbtable);
                            }
                            else if (DbHelper.DbSession.ProviderFactory.GetType().FullName.Contains("OleDbFactory"))
                            {
                                // OleDb form: the unbracketed table name with an auto-numbered
                                // ObjID primary key.
                                CmdText = "CREATE TABLE {0}(ObjID INT IDENTITY(1,1) primary key)";
                                CmdText = string.Format(CmdText, dbtable);
                            }
                            DbHelper.CommandText = CmdText;
                            DbHelper.ExecuteNonQuery();
                        }
                    }
                }
            }
        }
        #endregion
        #region 同步对应字段
        /// <summary>
        /// 同步对应字段
        /// </summary>
        public void SynchroField()
        {
            // Adds a column for each data-bound control whose field is missing from its table. It
            // reads the column list of the table, so it depends on the table already existing,
            // which SynchroTable arranges. Controls lacking a design source, table or field name
            // are skipped.
            foreach (DbMCControl DbMCControl in GetThisFormAllDbMCControls())
            {
                if (DbMCControl.BaseControl.IsDbControl && !string.IsNullOrWhiteSpace(DbMCControl.DesignSource) && !string.IsNullOrWhiteSpace(DbMCControl.DataTable) && !string.IsNullOrWhiteSpace(DbMCControl.DataField))
                {
                    string dbName = DbMCControl.DesignSource;
                    DbHelper DbHelper = this.NewDbHelper(dbName);

                    if (DbHelper != null)
                    {
                        string CmdText = string.Empty;
                        // The condition 1=2 returns no rows, but the resulting DataTable still
                        // carries the table's column schema, which is all that is needed here.
                        CmdText = "select * from [" + DbMCControl.DataTable + "] where 1=2";
                        if (DbHelper.DbSession.ProviderFactory.GetType().FullName.Contains("OracleClientFactory"))
                        {
                            CmdText = "select * from {0} where 1=2";
                            CmdText = string.Format(CmdText, DbMCControl.DataTable);
                        }
                        DbHelper.ClearParameter();
                        DbHelper.CommandText = CmdText;
                        DataTable dt = DbHelper.ToDataTable();
                        bool op = false;
                        // Column names are compared ignoring case under the current culture, so a
                        // field "Name" counts as present when the column is "NAME".
                        foreach (DataColumn item in dt.Columns)
                        {
                            if (DbMCControl.DataField.Equals(item.ColumnName, StringComparison.CurrentCultureIgnoreCase))
                            {
                                op = true;
                                break;
                            }
                        }
                        // The schema is re-read for each control, so when two controls use the
                        // same missing field, only the first adds it and the second then finds it
                        // present.
                        if (!op)
                        {
                            // New columns are nullable ntext by default, or varchar2(500) for
                            // Oracle.
                            CmdText = "ALTER TABLE [" + DbMCControl.DataTable + "] ADD " + DbMCControl.DataField + " ntext NULL";
                            if (DbHelper.DbSession.ProviderFactory.GetType().FullName.Contains("OracleClientFactory"))
                            {
                                CmdText = "alter table {0} add {1} varchar2(500) null";
                                CmdText = string.Format(CmdText, DbMCControl.DataTable, DbMCControl.DataField);
                            }
                            DbHelper.CommandText = CmdText;
                            DbHelper.ExecuteNonQuery();
                        }
                    }
                }
            }
        }
        #endregion

        #region 执行存储过程

        /// <summary>
        /// 获取数据库连接实例(存储过程)
        /// </summary>
        /// <param name="procedureName">存储过程名称</param>
        /// <param name="parameters">参数</param>
        public DbHelper GetProcedureHelper(DataSourceFactory.MCDbType dbType, string procedureName, Dictionary<string, object> parameters)
        {
            // Prepares, but does not run, a stored-procedure call. An empty or null name returns
            // null without asking the factory for a helper.
            if (string.IsNullOrEmpty(procedureName) == false)
            {
                var dbHelper = NewDbHelper(dbType);

                // A failed helper lookup is logged and reported to the caller as null.
                if (dbHelper == null)
                {
                    LogError("获取数据连接失败...");
                    return null;
                }

                dbHelper.ClearParameter();
                // The helper is switched to stored-procedure mode, and the procedure name goes in
                // as the command text.
                dbHelper.CommandType = CommandType.StoredProcedure;
                dbHelper.CommandText = procedureName;

                // A null or empty dictionary adds no parameters; otherwise each entry becomes one
                // parameter, named by its key.
                if (parameters != null && parameters.Keys.Count > 0)
                {
                    foreach (var key in parameters.Keys)
                    {
                        dbHelper.AddParameter(key, parameters[key]);
                    }
                }

                return dbHelper;
            }

            return null;
        }

        /// <summary>
        /// 执行存储过程(存储过程)
        /// </summary>
        /// <param name="procedureName">存储过程名称</param>
        /// <param name="parameters">参数</param>
        public void ExecuteProcedure(DataSourceFactory.MCDbType dbType, string procedureName, Dictionary<string, object> parameters)
        {
            // If GetProcedureHelper returns null, nothing runs and no error is raised here; a
            // failed connection is only logged inside GetProcedureHelper.
            var dbHelper = this.GetProcedureHelper(dbType, procedureName, parameters);

            if (dbHelper != null)
            {
                dbHelper.ExecuteNonQuery();
            }
        }

        #endregion

    }

}
