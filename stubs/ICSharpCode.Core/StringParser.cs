// 替身：代替 ICSharpCode.Core 库的字符串解析，把 ${res:名称} 换成该资源字符串。
using System.Text.RegularExpressions;

namespace ICSharpCode.Core
{
    /// <summary>
    /// 字符串解析
    /// </summary>
    public static class StringParser
    {
        public static string Parse(string text)
        {
            return Regex.Replace(text, @"\$\{res:([^}]+)\}", match => ResourceService.GetString(match.Groups[1].Value));
        }
    }
}
