/*
 * Builds the demo order form in code. It has two data text boxes keyed to [business].[Orders]
 * columns, a read-only message box keyed ShowMsgControl, and a save button. The form itself, the
 * MCDataSource component and each control are added to the components container under their names.
 * Clicking the button passes the sender and the code D-SAVE-ORDER to Service.Instance.Run.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Zenrolor.ActionService;
using Zenrolor.Controls.Base;
using Zenrolor.PlugIn.View;

namespace Demo
{
    /// <summary>
    /// 订单界面：自身与组件按名称加入components容器，供功能步骤查找
    /// </summary>
    public class OrderScreen : Form, IWorkbenchWindow
    {
        private readonly Container components = new Container();

        public OrderScreen()
        {
            Name = "OrderForm";
            Text = "订单";
            ClientSize = new Size(360, 190);
            // The form is registered under its own Name, so Name must be set before this line.
            components.Add(this, Name);
            components.Add(new MCDataSource { TableName = "[business].[Orders]" }, "ordersSource");
            AddField("客户", "customerBox", "[business].[Orders].[CustomerName]", 15);
            AddField("数量", "quantityBox", "[business].[Orders].[Quantity]", 45);
            Add(new MCTextBox { MCKey = "ShowMsgControl", ReadOnly = true, Location = new Point(15, 80), Width = 330 }, "messageBox");
            MCButton save = Add(new MCButton { Text = "保存", Location = new Point(15, 115) }, "saveButton");
            save.Click += delegate(object sender, System.EventArgs e)
            {
                Service.Instance.Run(sender, new List<string> { "D-SAVE-ORDER" });
            };
        }

        private void AddField(string caption, string name, string key, int top)
        {
            Controls.Add(new Label { Text = caption, Location = new Point(15, top + 3), Width = 60 });
            // MCDataSourceID must equal the name the data source was added under in the
            // constructor ("ordersSource").
            Add(new MCTextBox { MCKey = key, IsDbControl = true, MCDataSourceID = "ordersSource", DbOptionType = DbOptionTypes.QueryAndModify, Location = new Point(80, top), Width = 265 }, name);
        }

        /// <summary>
        /// Sets the control's Name, adds it to Controls and registers it in components under that
        /// name. It returns the control with its own type so callers can keep using it, as the save
        /// button does.
        /// </summary>
        private T Add<T>(T control, string name) where T : Control
        {
            control.Name = name;
            Controls.Add(control);
            components.Add(control, name);
            return control;
        }
    }
}
