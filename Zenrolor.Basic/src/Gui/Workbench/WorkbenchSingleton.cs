/*
 * Set by Program.Main before the message loop starts; null until then.
 */
namespace Zenrolor.Gui.Workbench
{
    /// <summary>
    /// 当前工作台
    /// </summary>
    public static class WorkbenchSingleton
    {
        public static Workbench Workbench { get; set; }
    }
}
