/*
 * Checks how DatabaseAction reads form and function GUIDs, data sources, helpers and stored
 * procedures from a business database that each test rebuilds with TestScreen.NewBusinessDatabase.
 * Tables and rows are seeded through Scalar, and ActionFor binds each action to a sender before
 * anything is read. SynchroAction is never called directly: the sync test names it in project XML,
 * so Service.Instance loads it and runs it for the SAVE design action. DataSourceFactory.Instance
 * is process-wide, so each test sets or removes the business entry itself.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Xunit;
using Zenrolor.Action.Base;
using Zenrolor.ActionService;
using Zenrolor.Basic;
using Zenrolor.Codd.Session;
using Zenrolor.Controls.Base;

namespace Zenrolor.Tests
{
    /// <summary>
    /// Runtime action that binds itself to the run through RunIni, then calls SynchroTable and
    /// SynchroField. Run from the save button, it must leave a new Orders table and a Phone column
    /// on the existing Customers table.
    /// </summary>
    public class SynchroAction : DatabaseAction, IAction
    {
        public void Run(RuntimeParameter runtime)
        {
            RunIni(runtime);
            SynchroTable();
            SynchroField();
        }
    }

    public class DatabaseTests
    {
        private static readonly DataSourceFactory.MCDbType Business = DataSourceFactory.MCDbType.business;

        /// <summary>
        /// With a null sender the action has no screen, which the data-source and procedure tests
        /// use because they touch no form.
        /// </summary>
        private static DatabaseAction ActionFor(object sender)
        {
            DatabaseAction action = new DatabaseAction();
            action.RunIni(new RuntimeParameter { Sender = sender });
            return action;
        }

        /// <summary>
        /// Parameters and command type are reset on every call, so a helper reused after other
        /// commands starts clean. Non-query batches go through the same path, and their scalar
        /// result is ignored.
        /// </summary>
        private static object Scalar(DbHelper db, string sql)
        {
            db.ClearParameter();
            db.CommandType = CommandType.Text;
            db.CommandText = sql;
            return db.ToScalar();
        }

        [Fact]
        public void FormAndFunctionGuidsComeFromTheScreensRows()
        {
            DbHelper db = TestScreen.NewBusinessDatabase();
            // Both function rows are named saveButton, but only B1 belongs to form F1. The
            // expected B1 shows the lookup goes through the form's GUID, not the button name
            // alone.
            Scalar(db, "INSERT INTO BasForm VALUES ('F1', 'OrderForm'); INSERT INTO BasFormFunction VALUES ('B1', 'F1', 'saveButton'), ('B2', 'F2', 'saveButton')");
            using (TestScreen screen = new TestScreen("OrderForm").Open())
            using (TestScreen other = new TestScreen("NoRowForm").Open())
            {
                DatabaseAction action = ActionFor(screen.Add(new MCButton(), "saveButton"));
                DatabaseAction noRow = ActionFor(other.Add(new MCButton(), "saveButton"));

                Assert.Equal("F1", action.FormGUID);
                Assert.Equal("B1", action.FunctionGUID);
                // NoRowForm has no BasForm row, so both GUIDs come back as empty strings rather
                // than null.
                Assert.Equal(string.Empty, noRow.FormGUID);
                Assert.Equal(string.Empty, noRow.FunctionGUID);
            }
        }

        [Fact]
        public void DataSourcesAndHelpersComeFromTheFactory()
        {
            TestScreen.NewBusinessDatabase();
            DatabaseAction action = ActionFor(null);

            Assert.Equal("business", action.GetDataSourceItem(Business).Name);
            Assert.Equal("SqlServerStandInFactory", action.NewDbHelper("business").DbSession.ProviderFactory.GetType().Name);
            Assert.Equal(0L, Convert.ToInt64(Scalar(action.NewDbHelper(Business), "select count(*) from BasForm")));
            Assert.Null(action.NewDbHelper("nosuch"));
        }

        [Fact]
        public void NoBusinessDataSourceGivesNoHelper()
        {
            DataSourceFactory.Instance.DataSources.Remove("business");
            DatabaseAction action = ActionFor(new MCButton());

            // RunIni succeeds without the business source. The connection error appears only when
            // FormGUID is read, while GetProcedureHelper returns null instead of throwing.
            Exception error = Assert.Throws<Exception>(() => action.FormGUID);
            Assert.Equal(LanguageHelper.DataBaseConnectError, error.Message);
            Assert.Null(action.GetProcedureHelper(Business, "AddOrder", null));
        }

        [Fact]
        public void SynchroCreatesMissingTablesAndColumnsThroughTheService()
        {
            DbHelper db = TestScreen.NewBusinessDatabase();
            Scalar(db, "CREATE TABLE Customers(Name ntext); INSERT INTO Customers VALUES ('甲')");
            // Design action SAVE maps to runtime SYNC, which is imported from this test assembly
            // as SynchroAction. Running SAVE on the button therefore runs the sync with the button
            // as sender.
            string project = TestFolder.Create(
                "<ActionService><Design><Path path='Orders'><Action action='SAVE'><Caption>保存</Caption></Action></Path></Design>" +
                "<DesignToRuntime><Design action='SAVE'><Runtime action='SYNC'/></Design></DesignToRuntime>" +
                "<Runtime><Import assembly='" + typeof(SynchroAction).Assembly.Location + "'><Action action='SYNC' class='Zenrolor.Tests.SynchroAction'/></Import></Runtime></ActionService>");
            using (TestScreen screen = new TestScreen("OrderForm").Open())
            {
                screen.Add(new MCDataSource { TableName = "[business].[Orders]" }, "ordersSource");
                screen.Add(new MCDataSource { TableName = "[business].[Customers]" }, "customersSource");
                screen.Add(new MCTextBox { MCKey = "[business].[Orders].[CustomerName]", IsDbControl = true, MCDataSourceID = "ordersSource" }, "customerBox");
                screen.Add(new MCTextBox { MCKey = "objid", IsDbControl = true, MCDataSourceID = "ordersSource" }, "idBox");
                // phoneBox has no data source ID, so its table and column come only from its
                // three-part key.
                screen.Add(new MCTextBox { MCKey = "[business].[Customers].[Phone]", IsDbControl = true }, "phoneBox");
                MCButton save = screen.Add(new MCButton(), "saveButton");
                Service.Instance.IniRuntimeAction(project, false);

                Service.Instance.Run(save, new List<string> { "SAVE" });
            }

            Scalar(db, "INSERT INTO [Orders](CustomerName) VALUES ('乙')");
            // The insert gave no ObjID, yet the first row is expected to read back ObjID 1 from
            // the table the sync created.
            Assert.Equal(1L, Convert.ToInt64(Scalar(db, "select ObjID from [Orders] where CustomerName = '乙'")));
            // The existing Customers row survives with a null Phone, so the column was added
            // without the table losing its data.
            Assert.Equal("甲", Scalar(db, "select Name from Customers where Phone is null"));
            Assert.Equal(2L, Convert.ToInt64(Scalar(db, "select count(*) from sysobjects where type = 'U' and name in ('Orders', 'Customers')")));
        }

        [Fact]
        public void ProceduresRunWithTheirParameters()
        {
            DbHelper db = TestScreen.NewBusinessDatabase();
            Scalar(db, "CREATE TABLE Orders(CustomerName ntext, Quantity int)");
            Scalar(db, "CREATE PROCEDURE AddOrder @Name NVARCHAR(50), @Quantity INT AS INSERT INTO Orders VALUES (@Name, @Quantity)");
            DatabaseAction action = ActionFor(null);

            // Dictionary keys carry the @ prefix exactly as the procedure declares its parameters.
            action.ExecuteProcedure(Business, "AddOrder", new Dictionary<string, object> { { "@Name", "丙" }, { "@Quantity", 3 } });

            Assert.Equal(3L, Convert.ToInt64(Scalar(db, "select Quantity from Orders where CustomerName = '丙'")));
            Assert.Null(action.GetProcedureHelper(Business, string.Empty, null));
        }
    }
}
