/*
 * Writes each given string to 0.xml, 1.xml and so on in a new, uniquely named temp folder and
 * returns that absolute path, which tests pass as the project folder.
 */
using System;
using System.IO;

namespace Zenrolor.Tests
{
    /// <summary>
    /// 测试用的临时配置目录（绝对路径，Path.Combine 原样返回）
    /// </summary>
    public static class TestFolder
    {
        public static string Create(params string[] xmlFiles)
        {
            string dir = Path.Combine(Path.GetTempPath(), "zenrolor-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            for (int i = 0; i < xmlFiles.Length; i++)
            {
                File.WriteAllText(Path.Combine(dir, i + ".xml"), xmlFiles[i]);
            }
            return dir;
        }
    }
}
