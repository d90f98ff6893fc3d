namespace Zenrolor.PlugIn.View
{
    /// <summary>
    /// 由工作台打开的界面
    /// </summary>
    public interface IWorkbenchWindow
    {
    }
}
