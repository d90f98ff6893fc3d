/*
 * Tests for the action base library: per-project language texts, splitting and joining of
 * bracketed keys, and settings read by BaseAction.
 */
using System.Reflection;
using Xunit;
using Zenrolor.Action.Base;

namespace Zenrolor.Tests
{
    public class BaseActionTests
    {
        [Fact]
        public void LanguageTextsAreReadPerProject()
        {
            // The first project has two language files; key 'x' is not a number and key '2' has no
            // value.
            string project = TestFolder.Create(
                "<Language><Item key='1' value='保存成功'/><Item key='x' value='坏键'/><Item key='2'/></Language>",
                "<Language><Item key='3' value='第二个文件'/></Language>");
            string other = TestFolder.Create("<Language><Item key='1' value='其他工程'/></Language>");

            Assert.Equal("保存成功", LanguageService.Instance.Read(project, 1));
            // The one-argument Read is expected to find key 3 in the project's second file.
            Assert.Equal("第二个文件", LanguageService.Instance.Read(3));
            // An item with no value attribute is expected to read as the empty string.
            Assert.Equal(string.Empty, LanguageService.Instance.Read(2));
            Assert.Equal("其他工程", LanguageService.Instance.Read(other, 1));
            LanguageService.Instance.ProjectWizardName = project;
            Assert.Equal("保存成功", new BaseAction().Language(1));
        }

        [Fact]
        public void KeysSplitAndJoinSkippingBlankParts()
        {
            DbMCControlDesignKeyConfig keys = new DbMCControlDesignKeyConfig();

            Assert.Equal(new[] { "S", "T", "F" }, keys.SplitKey("[S].[T].[F]"));
            Assert.Equal(new[] { "F" }, keys.SplitKey("F"));
            Assert.Empty(keys.SplitKey("  "));
            // ToString is expected to trim each part, skip blank and null parts, bracket the rest
            // and join them with dots.
            Assert.Equal("[S].[T]", keys.ToString(new[] { " S ", "", null, "T" }));
            Assert.Equal(string.Empty, keys.ToString(new[] { " ", null }));
        }

        [Fact]
        public void SettingsComeFromTheConfig()
        {
            // Sets BaseAction's private static _isFirstRun back to true through reflection, so
            // this test starts from that state whatever ran earlier in the same process.
            typeof(BaseAction).GetField("_isFirstRun", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, true);
            BaseAction action = new BaseAction();

            action.RunIni(new RuntimeParameter());

            Assert.Equal(BaseAction.NetTypes.Net, action.NetType);
            Assert.Equal(BaseAction.NetTypes.Net, action.OriginalNetType);
            action.SetGlobalNetType(BaseAction.NetTypes.Local);
            // SetGlobalNetType is expected to change NetType for new instances too, while
            // OriginalNetType keeps the value read at start.
            Assert.Equal(BaseAction.NetTypes.Local, new BaseAction().NetType);
            Assert.Equal(BaseAction.NetTypes.Net, action.OriginalNetType);
            Assert.Equal("T7", action.CurrEquipCode);
            Assert.Equal(1, action.FarControlType);
            Assert.Equal("默认", action.GetConfigValue("Missing", "默认"));
        }
    }
}
