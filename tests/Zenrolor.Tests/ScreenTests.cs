/*
 * ScreenAction exposes DatabaseAction's protected ThisOrAll and All lookups. ScreenTests builds a
 * fresh pair of screens for each test. OrderForm has its data source, three data-bound boxes, a
 * message box and a save button nested in a panel; CustomerForm has its own source, a phone box
 * and a tool strip item. Both screens open through the workbench in the constructor and are
 * disposed after each test. The tests show how the sender decides which screen counts as this one,
 * and when lookups widen to every open screen.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using Xunit;
using Zenrolor.Action.Base;
using Zenrolor.Basic;
using Zenrolor.Controls.Base;

namespace Zenrolor.Tests
{
    /// <summary>
    /// 可调用受保护的This/All/ThisOrAll方法的测试步骤
    /// </summary>
    public class ScreenAction : DatabaseAction
    {
        public ScreenAction(object sender)
        {
            RunIni(new RuntimeParameter { Sender = sender });
        }

        /// <summary>
        /// These helpers search the sender's screen, or every open screen when there is no sender.
        /// From saveButton, the key lookup still finds phoneBox on CustomerForm; with no sender,
        /// five text boxes are counted instead of four.
        /// </summary>
        public List<Control> ThisOrAllControls()
        {
            return GetThisOrAllFormAllControls();
        }

        public List<Component> AllComponents()
        {
            return GetAllFormAllComponents();
        }

        public List<IBaseControl> ThisOrAllMCControlsByKey(string key)
        {
            return GetThisOrAllFormMCControlByKey(key);
        }

        public List<MCTextBox> ThisOrAllTextBoxes()
        {
            return GetThisOrAllFormAllTControls<MCTextBox>();
        }

        public List<DbMCSource> ThisOrAllDbMCSources()
        {
            return GetThisOrAllFormAllDbMCSources();
        }
    }

    public class ScreenTests : IDisposable
    {
        private readonly TestScreen orders = new TestScreen("OrderForm");
        private readonly TestScreen customers = new TestScreen("CustomerForm");
        private readonly MCDataSource ordersSource;
        private readonly MCTextBox customerBox;
        private readonly MCTextBox quantityBox;
        private readonly MCTextBox noteBox;
        private readonly MCTextBox messageBox;
        private readonly MCTextBox phoneBox;
        private readonly MCButton saveButton;
        /// <summary>
        /// A ToolStripButton is not a Control. The tests expect it to resolve to CustomerForm
        /// through its owning tool strip, with an empty FunctionName.
        /// </summary>
        private readonly ToolStripButton refreshItem = new ToolStripButton("刷新");

        public ScreenTests()
        {
            // Registers the business data source that the data-source tests expect each source to
            // report as business.
            TestScreen.NewBusinessDatabase();
            ordersSource = orders.Add(new MCDataSource { TableName = "[business].[Orders]" }, "ordersSource");
            customerBox = orders.Add(new MCTextBox { MCKey = "[business].[Orders].[CustomerName]", IsDbControl = true, MCDataSourceID = "ordersSource", DbOptionType = DbOptionTypes.QueryAndModify }, "customerBox");
            // This is a one-part key. Resolved against ordersSource's table, it becomes
            // [business].[Orders].[Quantity].
            quantityBox = orders.Add(new MCTextBox { MCKey = "Quantity", IsDbControl = true, MCDataSourceID = "ordersSource", DbOptionType = DbOptionTypes.Modify }, "quantityBox");
            // noteBox names no data source ID, yet the tests expect its DbMCSource to be
            // ordersSource, the source for the Orders table its key names.
            noteBox = orders.Add(new MCTextBox { MCKey = "[business].[Orders].[Note]", IsDbControl = true, DbOptionType = DbOptionTypes.Query }, "noteBox");
            // ShowMsg writes into the control with this key, and key lookups ignore case.
            messageBox = orders.Add(new MCTextBox { MCKey = "ShowMsgControl" }, "messageBox");
            Panel panel = orders.Add(new Panel(), "buttonPanel");
            // The button sits inside a panel, not directly on the form, so lookups must walk
            // nested controls to find it and its screen.
            saveButton = new MCButton { Name = "saveButton", Text = "保存" };
            panel.Controls.Add(saveButton);
            customers.Add(new MCDataSource { TableName = "[business].[Customers]" }, "customersSource");
            phoneBox = customers.Add(new MCTextBox { MCKey = "[business].[Customers].[Phone]", IsDbControl = true, MCDataSourceID = "customersSource" }, "phoneBox");
            customers.Add(new ToolStrip(), "toolStrip").Items.Add(refreshItem);
            orders.Open();
            customers.Open();
        }

        public void Dispose()
        {
            orders.Dispose();
            customers.Dispose();
        }

        [Fact]
        public void ScreenAndFunctionPointFollowTheSender()
        {
            ScreenAction onButton = new ScreenAction(saveButton);
            ScreenAction onItem = new ScreenAction(refreshItem);
            // Outside any screen, FormName and FunctionText fall back to the button's own Name and
            // Text. With a null sender there is no owner, and the texts are empty.
            ScreenAction loose = new ScreenAction(new MCButton { Name = "looseButton", Text = "散" });
            ScreenAction noSender = new ScreenAction(null);

            Assert.Same(orders, onButton.GetThisOwer());
            Assert.Equal("OrderForm", onButton.FormName);
            Assert.Equal("OrderForm 界面", onButton.FormText);
            Assert.Equal("saveButton", onButton.FunctionName);
            Assert.Equal("保存", onButton.FunctionText);
            Assert.Same(customers, onItem.GetThisOwer());
            Assert.Equal(string.Empty, onItem.FunctionName);
            Assert.Equal("looseButton", loose.FormName);
            Assert.Equal("散", loose.FunctionText);
            Assert.Null(noSender.GetThisOwer());
            Assert.Equal(string.Empty, noSender.FormText);
        }

        [Fact]
        public void ControlsOfThisScreen()
        {
            ScreenAction action = new ScreenAction(saveButton);

            List<Control> controls = action.GetAllControls();
            Assert.Same(orders, controls[0]);
            Assert.Contains(saveButton, controls);
            Assert.Same(ordersSource, customerBox.MCDataSource);
            // The single-id lookup ignores case but stays on this screen, so phoneBox on
            // CustomerForm is not found. GetControlsById in the next test does find it.
            Assert.Same(quantityBox, action.GetControlById("QUANTITYBOX"));
            Assert.Null(action.GetControlById("phoneBox"));
            // Four text boxes live on OrderForm; phoneBox belongs to the other screen.
            Assert.Equal(4, action.GetTControls<MCTextBox>().Count);
            Assert.Equal(5, action.GetAllMCControls().Count);
            Assert.Same(messageBox, Assert.Single(action.GetMCControlByKey("showmsgcontrol")));
            Assert.Same(quantityBox, Assert.Single(action.GetAllMCControlsByOption(DbOptionTypes.Modify)));
            Assert.Same(saveButton, Assert.Single(action.GetAllMCPurviewControls()));
            Assert.Contains(ordersSource, action.GetAllComponents());
            // QueryAndModify counts as both query and modify, while Query and Modify each count
            // only as themselves.
            Assert.True(action.DbOptionTypesIsQuery(customerBox) && action.DbOptionTypesIsModify(customerBox));
            Assert.False(action.DbOptionTypesIsModify(noteBox) || action.DbOptionTypesIsQuery(quantityBox));
        }

        [Fact]
        public void OtherScreensAreSearchedWhereThisOneHasNone()
        {
            ScreenAction onButton = new ScreenAction(saveButton);
            ScreenAction noSender = new ScreenAction(null);

            Assert.Same(phoneBox, Assert.Single(onButton.GetControlsById("phoneBox")));
            Assert.Same(customerBox, Assert.Single(onButton.GetControlsById("customerBox")));
            Assert.Same(phoneBox, Assert.Single(onButton.ThisOrAllMCControlsByKey("[business].[Customers].[Phone]")));
            Assert.Equal(4, onButton.ThisOrAllTextBoxes().Count);
            // With no sender the search covers both screens: the four text boxes on OrderForm plus
            // phoneBox.
            Assert.Equal(5, noSender.ThisOrAllTextBoxes().Count);
            Assert.Contains(refreshItem.Owner, noSender.ThisOrAllControls());
            Assert.Equal(2, noSender.ThisOrAllDbMCSources().Count);
            List<Component> all = onButton.AllComponents();
            // Each screen also holds itself in its own container, yet the combined list must
            // contain no duplicates.
            Assert.Equal(new HashSet<Component>(all).Count, all.Count);
            Assert.Same(customerBox, Assert.Single(onButton.GetComponentContral("customerBox")));
        }

        [Fact]
        public void DataControlsResolveSourceTableAndField()
        {
            DatabaseAction action = new ScreenAction(saveButton);

            DbMCSource source = Assert.Single(action.GetAllDbMCSources());
            Assert.Equal("[business].[Orders]", source.DbMCKey);
            Assert.Equal("business", source.DataSourceItem.Name);
            List<DbMCControl> controls = action.GetAllDbMCControls();
            // Fields come in the order the controls were added. noteBox yields Note from its
            // three-part key.
            Assert.Equal(new[] { "CustomerName", "Quantity", "Note" }, controls.ConvertAll(c => c.DataField));
            Assert.Same(ordersSource, controls[2].DbMCSource.MCDataSource);
            Assert.Same(noteBox, Assert.Single(action.GetAllDbMCControlsByOption(DbOptionTypes.Query)).BaseControl);
            Assert.Same(quantityBox, Assert.Single(action.GetDbMCControlByKey("[business].[Orders].[Quantity]")).BaseControl);
            // The database type plus a two-part key reaches phoneBox on the other screen.
            Assert.Same(phoneBox, Assert.Single(action.GetDbMCControlByKey(DataSourceFactory.MCDbType.business, "[Customers].[Phone]")).BaseControl);
            Assert.Same(quantityBox, Assert.Single(action.GetDbMCControlByBaseControlKey("quantity")).BaseControl);
            // Even phoneBox's exact key finds nothing from OrderForm.
            Assert.Empty(action.GetDbMCControlByBaseControlKey("[business].[Customers].[Phone]"));
        }

        [Fact]
        public void KeysOfOneTwoAndThreePartsAgainstTheSource()
        {
            // Against the Orders source, a one-part key gets the source's table prefixed, a
            // two-part key names no field, and a key for another table gives no field. Without a
            // source, a three-part key still yields table and field, but a one-part key does not.
            DbMCSource source = new DbMCSource(ordersSource);

            Assert.Equal("[business].[Orders].[Quantity]", new DbMCControl(source, quantityBox).DbMCKey);
            Assert.Null(new DbMCControl(source, new MCTextBox { MCKey = "[business].[orders]" }).DataField);
            Assert.Null(new DbMCControl(source, new MCTextBox { MCKey = "[business].[Customers].[Phone]" }).DataField);
            DbMCControl withoutSource = new DbMCControl(null, phoneBox);
            Assert.Equal("Customers", withoutSource.DataTable);
            Assert.Equal("Phone", withoutSource.DataField);
            Assert.Null(new DbMCControl(null, quantityBox).DataField);
        }

        [Fact]
        public void ShowMsgWritesIntoTheScreensMessageControl()
        {
            new ScreenAction(saveButton).ShowMsg("已保存");

            Assert.Equal("已保存", messageBox.Text);
        }

        [Fact]
        public void LoggingGoesThroughLog4net()
        {
            ScreenAction action = new ScreenAction(null);
            // Console output is captured and restored in finally, so later tests write to the real
            // console again. The assertions check the level, the formatted text and the exception
            // message.
            TextWriter console = Console.Out;
            StringWriter written = new StringWriter();
            Console.SetOut(written);
            try
            {
                action.LogInfoFormatted("保存 {0} 行", 3);
                action.LogError("失败", new InvalidOperationException("坏了"));
            }
            finally
            {
                Console.SetOut(console);
            }

            Assert.Contains("INFO", written.ToString());
            Assert.Contains("保存 3 行", written.ToString());
            Assert.Contains("坏了", written.ToString());
            Assert.True(action.IsLogDebugEnabled && action.IsLogFatalEnabled);
        }
    }
}
