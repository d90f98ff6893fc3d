/*
 * Starts the application. It takes the project name from the first argument, or from the
 * ProjectWizardName setting, and creates the workbench and publishes it through
 * WorkbenchSingleton. It then calls Service.Instance.IniRuntimeAction for that project and runs
 * the message loop on the workbench.
 */
using System;
using System.Windows.Forms;
using Zenrolor.ActionService;
using Zenrolor.Basic;
using Zenrolor.Gui.Workbench;

namespace Zenrolor
{
    /// <summary>
    /// 程序入口：Zenrolor.exe [工程名]
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            // 工程名取第一个参数，否则取配置ProjectWizardName
            string project = args.Length > 0 ? args[0] : RunSchema.Instance.GetConfigValue("ProjectWizardName", string.Empty);
            Workbench workbench = new Workbench();
            workbench.Text = "Zenrolor - " + project;
            WorkbenchSingleton.Workbench = workbench;
            Service.Instance.IniRuntimeAction(project, true);
            Application.Run(workbench);
        }
    }
}
