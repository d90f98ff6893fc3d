/*
 * Keeps one shared, lazily created instance that maps integer keys to text strings for a project.
 * Texts are loaded from every file in a folder named after the project, under Data\EventConfig in
 * the application's startup directory. Read loads the files on demand when the map is empty.
 * Setting a different project name clears the map, so the next Read reloads from the new folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using ICSharpCode.Core;
using System.Windows.Forms;

namespace Zenrolor.Action.Base
{
    /// <summary>
    /// 国际化服务。
    /// </summary>
    public class LanguageService
    {
        /// <summary>
        /// Backing field for Instance; it stays null until the first access.
        /// </summary>
        private static LanguageService _this;

        /// <summary>
        /// 当前值键值对
        /// </summary>
        private Dictionary<int, string> _languageDic { get; set; }

        /// <summary>
        /// 当前服务实例
        /// </summary>
        public static LanguageService Instance
        {
            get
            {
                // The instance is created on first access, and later accesses return the same
                // object.
                if (_this == null)
                {
                    _this = new LanguageService();
                }
                return _this;
            }
        }

        /// <summary>
        /// 工程名称
        /// </summary>
        private string _projectWizardName = string.Empty;

        /// <summary>
        /// Event对应配置文件地址 
        /// </summary>
        private readonly string ActionConfigPath = @"Data\EventConfig\";

        private LanguageService()
        {
            _languageDic = new Dictionary<int, string>();
        }

        /// <summary>
        /// 项目工程名称。
        /// </summary>
        public string ProjectWizardName
        {
            get
            {
                return _projectWizardName;
            }
            set
            {
                // Assigning the current name again keeps the loaded texts; only a different name
                // clears them.
                if (_projectWizardName != value)
                {
                    _languageDic.Clear();
                    _projectWizardName = value;
                }
            }
        }

        /// <summary>
        /// 获取工程语言配置
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        private string GetConfigFilePath(string path)
        {
            string targetPath = Application.StartupPath;

            // For a project "P" this yields the startup directory followed by Data\EventConfig\P.
            return Path.Combine(targetPath, ActionConfigPath, path);
        }

        private void IniLanguageDic(FileInfo fi)
        {
            XmlDocument doc = new XmlDocument();
            // With no resolver, external resources referenced by the document are not fetched
            // while it loads.
            doc.XmlResolver = null;
            doc.Load(fi.FullName);
            // Only top-level nodes named Language (any case) are read. Each child needs non-null
            // key and value attributes, and more than one attribute overall. For example, an entry
            // with key="12" and value="Save" adds 12 → "Save".
            foreach (XmlNode item in doc)
            {
                if (item.Name.Equals("Language", StringComparison.CurrentCultureIgnoreCase))
                {
                    foreach (XmlNode entry in item.ChildNodes)
                    {
                        if (entry.Attributes != null && entry.Attributes.Count > 1 && entry.Attributes["key"] != null && entry.Attributes["key"].Value != null && entry.Attributes["value"] != null && entry.Attributes["value"].Value != null)
                        {
                            int tmpK = 0;
                            // Keys that do not parse as an int are ignored. For a duplicate key,
                            // the first entry read is kept, across entries and across files.
                            if (int.TryParse(entry.Attributes["key"].Value.ToString(), out tmpK) && !_languageDic.ContainsKey(tmpK))
                            {
                                _languageDic.Add(tmpK, entry.Attributes["value"].Value.ToString());
                            }
                        }
                    }
                }
            }
        }

        private void IniLanguageDic()
        {
            // Once anything is loaded, the files are not read again until ProjectWizardName
            // changes and clears the map.
            if (_languageDic.Count > 0)
            {
                return;
            }
            _languageDic.Clear();
            // If the folder is missing, the map stays empty, so each later Read tries the load
            // again.
            DirectoryInfo folder = new DirectoryInfo(GetConfigFilePath(_projectWizardName));
            if (folder.Exists)
            {
                // Every file in the folder is loaded, whatever its extension, in the order
                // GetFiles returns them.
                foreach (FileInfo fi in folder.GetFiles())
                {
                    IniLanguageDic(fi);
                }
            }
        }

        /// <summary>
        /// 读取配置语言包。
        /// </summary>
        /// <param name="key">语言键值。</param>
        /// <returns></returns>
        public string Read(int key)
        {
            if (_languageDic.Count == 0)
            {
                // Loading is deferred to the first Read after construction or after a project
                // change.
                IniLanguageDic();
            }
            string returnValue = string.Empty;

            // An unknown key yields an empty string rather than an exception.
            if (_languageDic.TryGetValue(key, out returnValue))
            {
                return returnValue;
            }
            return string.Empty;
        }
        /// <summary>
        /// 读取配置语言包。
        /// </summary>
        /// <param name="projectWizardName">项目工程名称。</param>
        /// <param name="key">语言键值。</param>
        /// <returns></returns>
        public string Read(string projectWizardName, int key)
        {
            // Setting the project first means the lookup uses that project's texts, reloading them
            // if the name differs from the current one.
            ProjectWizardName = projectWizardName;
            return Read(key);
        }
    }
}
