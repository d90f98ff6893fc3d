/*
 * RecordingAction stores every runtime parameter it receives in a static list and sets IsReturn
 * when its parameters are stop. Project writes an action-service XML whose design actions D1 to D3
 * map to runtime actions R1 and R2. Tests load that project and check the design tree, run order,
 * auto-run on load and what is skipped. Service.Instance and the static Runs list are shared by
 * all tests, so parallel test runs are turned off for the assembly.
 */
using System.Collections.Generic;
using System.IO;
using Xunit;
using Zenrolor.Action.Base;
using Zenrolor.ActionService;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Zenrolor.Tests
{
    public class RecordingAction : IAction
    {
        public static readonly List<RuntimeParameter> Runs = new List<RuntimeParameter>();

        public void Run(RuntimeParameter runtime)
        {
            Runs.Add(runtime);
            // Setting IsReturn on stop ends the run. For D1, D2, D1, only the first two runtime
            // calls happen: neither D2's after step nor the last D1 runs.
            runtime.IsReturn = runtime.Parameters == "stop";
        }
    }

    /// <summary>
    /// This class is not an IAction, so R2 is left out of AllRuntimeAction when the project loads.
    /// </summary>
    public class NotAnAction
    {
    }

    public class ServiceTests
    {
        private static readonly string Assembly = typeof(RecordingAction).Assembly.Location;

        private static string Project()
        {
            // The path /Orders//Save/ drops its empty segments and nests Save under the same
            // Orders node as the second path. UNKNOWN maps from a design action that is never
            // declared, and that mapping is expected to be dropped.
            return TestFolder.Create(
                "<ActionService><Design>" +
                "<Path path='/Orders//Save/'><Action action='D1' auto='True'><Caption>保存</Caption><Remark>存单</Remark></Action></Path>" +
                "<Path path='Orders'><Action action='D2'><Caption>停止</Caption><Remark/></Action><Action action='D3'><Caption>无类</Caption></Action></Path>" +
                "</Design><DesignToRuntime>" +
                "<Design action='D1'><Runtime action='R1' parameters='p1'/></Design>" +
                "<Design action='D2'><Runtime action='R1' parameters='stop'/><Runtime action='R1' parameters='after'/></Design>" +
                "<Design action='D3'><Runtime action='R2'/></Design>" +
                "<Design action='UNKNOWN'><Runtime action='R1'/></Design>" +
                "</DesignToRuntime><Runtime><Import assembly='" + Assembly + "'>" +
                "<Action action='R1' class='Zenrolor.Tests.RecordingAction'/><Action action='R2' class='Zenrolor.Tests.NotAnAction'/>" +
                "</Import></Runtime></ActionService>");
        }

        [Fact]
        public void DesignTreeFollowsPathsWithCaptionsRemarksAndAuto()
        {
            Service.Instance.IniDesignAction(Project());

            DesignActionNode orders = Assert.Single(Service.Instance.DesignActionTree.Children);
            Assert.Equal("Orders", orders.Name);
            Assert.Equal(new[] { "D2", "D3" }, orders.ActionNode.ConvertAll(a => a.GUID));
            // An empty Remark element reads as an empty string.
            Assert.Equal(string.Empty, orders.ActionNode[0].Remark);
            DesignAction save = Assert.Single(Assert.Single(orders.Children).ActionNode);
            // A design action's Name comes from its Caption.
            Assert.Equal("保存", save.Name);
            Assert.Equal("存单", save.Remark);
            Assert.True(save.AutoRun);
            Assert.False(orders.ActionNode[0].AutoRun);
        }

        [Fact]
        public void RunHandsParametersToEachRuntimeActionUntilIsReturn()
        {
            string project = Project();
            RecordingAction.Runs.Clear();
            Service.Instance.IniRuntimeAction(project, false);
            object sender = new object();

            Service.Instance.Run(sender, new List<string> { "D1", "D2", "D1" });

            Assert.Equal(2, RecordingAction.Runs.Count);
            RuntimeParameter first = RecordingAction.Runs[0];
            Assert.Same(sender, first.Sender);
            Assert.Equal("D1", first.DesignGuid);
            Assert.Equal("R1", first.RuntimeGuid);
            Assert.Equal("p1", first.Parameters);
            // ProjectWizardName is the project folder path passed to IniRuntimeAction.
            Assert.Equal(project, first.ProjectWizardName);
            Assert.Equal("stop", RecordingAction.Runs[1].Parameters);
        }

        [Fact]
        public void LoadingRunsAutoActionsWithoutSender()
        {
            RecordingAction.Runs.Clear();

            // Passing true runs auto actions during load with no sender. Only D1 has auto set.
            Service.Instance.IniRuntimeAction(Project(), true);

            RuntimeParameter run = Assert.Single(RecordingAction.Runs);
            Assert.Equal("D1", run.DesignGuid);
            Assert.Null(run.Sender);
        }

        [Fact]
        public void UnknownDesignGuidsAndNonActionClassesAreSkipped()
        {
            Service.Instance.IniRuntimeAction(Project(), false);
            RecordingAction.Runs.Clear();

            Service.Instance.Run(null, new List<string> { "UNKNOWN", "D3" });

            Assert.Empty(RecordingAction.Runs);
            Assert.False(Service.Instance.AllDesignToRuntime.ContainsKey("UNKNOWN"));
            Assert.Equal(new[] { "R1" }, new List<string>(Service.Instance.AllRuntimeAction.Keys));
        }

        [Fact]
        public void MissingFolderLeavesNothingLoaded()
        {
            RecordingAction.Runs.Clear();

            // A folder that does not exist is expected to load nothing and not throw.
            Service.Instance.IniRuntimeAction(Path.Combine(Path.GetTempPath(), "zenrolor-missing"), true);

            Assert.Empty(Service.Instance.DesignActionTree.Children);
            Assert.Empty(Service.Instance.AllDesignToRuntime);
            Assert.Empty(Service.Instance.AllRuntimeAction);
            Assert.Empty(RecordingAction.Runs);
        }
    }
}
