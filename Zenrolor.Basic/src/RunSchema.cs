/*
 * Shared reader of appSettings. A missing key gives the supplied default, but a key set to an
 * empty value gives the empty string.
 */
using System.Configuration;

namespace Zenrolor.Basic
{
    /// <summary>
    /// 运行配置，读取程序配置的appSettings
    /// </summary>
    public class RunSchema
    {
        private static readonly RunSchema _this = new RunSchema();

        public static RunSchema Instance
        {
            get
            {
                return _this;
            }
        }

        /// <summary>
        /// 获取配置值，未配置时返回默认值
        /// </summary>
        public string GetConfigValue(string key, string defaultValue)
        {
            return ConfigurationManager.AppSettings[key] ?? defaultValue;
        }
    }
}
