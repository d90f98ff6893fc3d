// 替身：代替 ICSharpCode.Core 库的资源服务，读取程序的字符串资源文件 Data\resources\StringResources.resx。
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Resources;
using System.Windows.Forms;

namespace ICSharpCode.Core
{
    /// <summary>
    /// 字符串资源服务
    /// </summary>
    public static class ResourceService
    {
        private static Dictionary<string, string> _strings;

        /// <summary>
        /// 取资源字符串；没有该资源时返回其名称
        /// </summary>
        public static string GetString(string name)
        {
            if (_strings == null)
            {
                _strings = new Dictionary<string, string>();
                string file = Path.Combine(Application.StartupPath, "Data", "resources", "StringResources.resx");
                if (File.Exists(file))
                {
                    using (ResXResourceReader reader = new ResXResourceReader(file))
                    {
                        foreach (DictionaryEntry entry in reader)
                        {
                            _strings[(string)entry.Key] = entry.Value as string;
                        }
                    }
                }
            }
            string value;
            // A missing name returns the name here; ICSharpCode.Core throws.
            return _strings.TryGetValue(name, out value) ? value : name;
        }
    }
}
