/*
 * Two demo actions: one opens an OrderScreen in the workbench, and the other inserts the values of
 * the database controls and reports the row count.
 */
using System.Collections.Generic;
using Zenrolor.Action.Base;
using Zenrolor.Codd.Session;
using Zenrolor.Gui.Workbench;

namespace Demo
{
    /// <summary>
    /// 自动运行：在工作台中打开订单界面
    /// </summary>
    public class OpenOrderScreenAction : IAction
    {
        public void Run(RuntimeParameter runtime)
        {
            WorkbenchSingleton.Workbench.ShowView(new OrderScreen());
        }
    }

    /// <summary>
    /// 保存订单：同步表与字段，带参数插入界面上的值，再显示保存后的条数
    /// </summary>
    public class SaveOrderAction : DatabaseAction, IAction
    {
        public void Run(RuntimeParameter runtime)
        {
            // RunIni comes first, then table and field synchronisation, all before any SQL is
            // built from the controls.
            RunIni(runtime);
            SynchroTable();
            SynchroField();

            DbHelper dbHelper = NewDbHelper("business");
            dbHelper.ClearParameter();
            List<string> fields = new List<string>();
            foreach (DbMCControl control in GetAllDbMCControls())
            {
                fields.Add(control.DataField);
                dbHelper.AddParameter("@" + control.DataField, control.BaseControl.MCValue);
            }
            // If the controls' DataField values are CustomerName and Quantity, this builds INSERT
            // INTO [Orders](CustomerName, Quantity) VALUES (@CustomerName, @Quantity), and each
            // placeholder matches a parameter added in the loop.
            dbHelper.CommandText = "INSERT INTO [Orders](" + string.Join(", ", fields) + ") VALUES (@" + string.Join(", @", fields) + ")";
            dbHelper.ExecuteNonQuery();

            // Clears the insert's parameters so the count query is sent without them.
            dbHelper.ClearParameter();
            dbHelper.CommandText = "select count(*) from [Orders]";
            // Language(1) is used as a format string, and the row count fills its {0}.
            ShowMsg(string.Format(Language(1), dbHelper.ToScalar()));
        }
    }
}
