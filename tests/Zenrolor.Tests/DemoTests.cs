/*
 * Runs the demo end to end. Its actions.xml and language.xml are copied into a temp project, the
 * business database is rebuilt, and a workbench is shown before IniRuntimeAction loads with auto
 * actions on. The auto-run can then open the order screen as the workbench's single customer view.
 * The test fills the boxes, clicks save and reads the message box.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Xunit;
using Zenrolor.Action.Base;
using Zenrolor.ActionService;
using Zenrolor.Gui.Workbench;

namespace Zenrolor.Tests
{
    public class DemoTests
    {
        [Fact]
        public void DemoOpensTheOrderScreenAndItsButtonSavesTheOrder()
        {
            string bin = AppDomain.CurrentDomain.BaseDirectory;
            string demo = Path.Combine(bin, "Data", "EventConfig", "Demo");
            string project = TestFolder.Create(
                File.ReadAllText(Path.Combine(demo, "actions.xml")).Replace("\"Demo.dll\"", "\"" + Path.Combine(bin, "Demo.dll") + "\""),
                File.ReadAllText(Path.Combine(demo, "language.xml")));
            Zenrolor.Basic.DataSourceFactory.Instance.DataSources.Remove("business");
            TestScreen.NewBusinessDatabase();
            // The static flag can be changed by earlier tests in this process, so it is put back
            // to true before loading.
            typeof(BaseAction).GetField("_isFirstRun", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, true);
            WorkbenchSingleton.Workbench = new Workbench();
            WorkbenchSingleton.Workbench.Show();

            Service.Instance.IniRuntimeAction(project, true);

            using (Form screen = (Form)Assert.Single(WorkbenchSingleton.Workbench.GetCustomerViews()))
            {
                screen.Controls["customerBox"].Text = "甲公司";
                screen.Controls["quantityBox"].Text = "12";
                ((Button)screen.Controls["saveButton"]).PerformClick();

                Assert.Equal("订单已保存，共 1 条。", screen.Controls["messageBox"].Text);
            }
        }
    }
}
