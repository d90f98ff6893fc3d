/*
 * A Form that puts itself and each added component into its own Container under a name and opens
 * through the workbench singleton. It can also point the business data source at a fresh database
 * built from schema.sql.
 */
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using Zenrolor.Basic;
using Zenrolor.Codd.Session;
using Zenrolor.Gui.Workbench;
using Zenrolor.PlugIn.View;

namespace Zenrolor.Tests
{
    /// <summary>
    /// 测试界面：自身与组件按名称加入 components 容器，经工作台打开
    /// </summary>
    public class TestScreen : Form, IWorkbenchWindow
    {
        private readonly Container components = new Container();

        public TestScreen(string name)
        {
            Name = name;
            Text = name + " 界面";
            components.Add(this, name);
        }

        /// <summary>
        /// Controls also become direct children of the form and take the name. Other components,
        /// such as data sources, only join the container.
        /// </summary>
        public T Add<T>(T component, string name) where T : Component
        {
            Control control = component as Control;
            if (control != null)
            {
                control.Name = name;
                Controls.Add(control);
            }
            components.Add(component, name);
            return component;
        }

        public TestScreen Open()
        {
            if (WorkbenchSingleton.Workbench == null)
            {
                // Created once and reused by every later screen in the process.
                WorkbenchSingleton.Workbench = new Workbench();
            }
            WorkbenchSingleton.Workbench.ShowView(this);
            return this;
        }

        /// <summary>
        /// 业务库指向新的临时数据库文件，并建好界面与功能点表
        /// </summary>
        public static DbHelper NewBusinessDatabase()
        {
            string file = Path.Combine(Path.GetTempPath(), "zenrolor-" + System.Guid.NewGuid().ToString("N") + ".db");
            // Overwrites any existing business entry, and the GUID-named file gives each call an
            // empty database.
            DataSourceFactory.Instance.DataSources["business"] = new DataSourceItem("business", "SqlServerStandIn", "Data Source=" + file);
            DbHelper helper = DataSourceFactory.Instance.GetDbHelper(DataSourceFactory.MCDbType.business);
            helper.CommandText = File.ReadAllText(Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "Data", "schema.sql"));
            helper.ExecuteNonQuery();
            return helper;
        }
    }
}
