namespace Zenrolor.Basic
{
    /// <summary>
    /// 平台提示文本
    /// </summary>
    public static class LanguageHelper
    {
        /// <summary>
        /// 无法取得数据库交互类时的提示
        /// </summary>
        public const string DataBaseConnectError = "数据库连接失败，请检查数据源配置。";
    }
}
