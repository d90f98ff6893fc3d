/*
 * Main MDI window that opens IWorkbenchWindow views as child forms and keeps a list of them. A
 * view that is a Form is removed from the list once it is disposed. A view that is not a Form is
 * only recorded, and is never shown or removed.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Zenrolor.PlugIn.View;

namespace Zenrolor.Gui.Workbench
{
    /// <summary>
    /// 工作台主窗体（MDI容器），界面在其中打开
    /// </summary>
    public class Workbench : Form
    {
        private readonly List<IWorkbenchWindow> _views = new List<IWorkbenchWindow>();

        public Workbench()
        {
            IsMdiContainer = true;
            Text = "Zenrolor";
            Size = new System.Drawing.Size(1000, 700);
            WindowState = FormWindowState.Maximized;
        }

        /// <summary>
        /// 在工作台中打开界面
        /// </summary>
        public void ShowView(IWorkbenchWindow view)
        {
            _views.Add(view);
            Form form = view as Form;
            if (form != null)
            {
                form.Disposed += delegate { _views.Remove(view); };
                form.MdiParent = this;
                form.Show();
            }
        }

        /// <summary>
        /// 已打开的界面
        /// </summary>
        public List<IWorkbenchWindow> GetCustomerViews()
        {
            // Returns a copy, so a caller can iterate over it while views close.
            return new List<IWorkbenchWindow>(_views);
        }
    }
}
