/*
 * Keeps settings in an in-memory dictionary and mirrors them to an XML file whose path comes from
 * InstallerVariables. Read merges file entries into memory, replacing matching keys and never
 * removing keys absent from the file. Write changes memory only, and Serialize rewrites the whole
 * file from memory. Dictionary access is guarded by locking the instance. Before any file
 * operation, InstallerCompactName must be set or the install engine wrapper must exist; otherwise
 * an ArgumentException is thrown, which only Serialize catches.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml;
using InstallerNetLib.Definitions;
using InstallerNetLib.FileSystem;
using InstallerNetLib.Helpers;
using InstallerNetLib.Logging;

namespace InstallerBL.Application.Bootstrapper.Common.Persistence.Settings
{
    public class Settings
    {
        public const string SettingsTagName = "Settings";
        private const string XmlNsAttributeName = "xmlns:xsi";
        private const string XsiNoNamespaceSchemaAttributeName = "xsi:noNamespaceSchemaLocation";
        private const string XmlNsAttributeValue = @"http://www.w3.org/2001/XMLSchema-instance";
        private const string XsiNoNamespaceSchemaAttributeValue = @"Settings.xsd";
        private Dictionary<string, Setting> _items;

        public Settings()
        {
            // Random per-instance id, used only in UpdateItem's log message to tell instances
            // apart.
            AObjectId = Guid.NewGuid().ToString();
        }

        private string AObjectId { get; }

        private Dictionary<string, Setting> Items => _items ?? (_items = CreateItems());
        public string InstallerCompactName { get; set; }

        private Dictionary<string, Setting> CreateItems()
        {
            return new Dictionary<string, Setting>();
        }

        /// <summary>
        /// A stored entry whose Value attribute was missing yields null with a true result.
        /// </summary>
        public bool Find(string key, out string value)
        {
            var result = false;
            value = string.Empty;

            lock (this)
            {
                if (Items.TryGetValue(key, out var setting))
                {
                    value = setting.Value;
                    result = true;
                }
            }

            return result;
        }

        public void Write(string key, string value)
        {
            // update item in settings (memory) - but write to "disk" explicitly
            UpdateItem(key, new Setting(key, value), "Write");
        }

        /// <summary>
        /// Returns false when the file does not exist or cannot be parsed; the root element name is
        /// not checked.
        /// </summary>
        public bool Read()
        {
            var result = false;

            var filePath = GetFileFullPath();
            if (File.Exists(filePath))
            {
                result = ReadFromPath(filePath);
            }

            return result;
        }

        /// <summary>
        /// Only FileNotFoundException and XmlException are caught and logged; other IO errors reach
        /// the caller.
        /// </summary>
        private bool ReadFromPath(string filePath)
        {
            var result = false;

            try
            {
                var doc = new XmlDocument();
                doc.Load(filePath);
                if (doc.DocumentElement != null)
                {
                    Read(doc.DocumentElement);
                    result = true;
                }
            }
            catch (FileNotFoundException ex)
            {
                WixLogger.Exception(GetClassMethodInfo(MethodBase.GetCurrentMethod()?.Name), ex);
            }
            catch (XmlException ex)
            {
                WixLogger.Exception(GetClassMethodInfo(MethodBase.GetCurrentMethod()?.Name), ex);
            }

            return result;
        }

        /// <summary>
        /// Only direct children named Setting are taken; a later duplicate key replaces an earlier
        /// one.
        /// </summary>
        private void Read(XmlNode element)
        {
            foreach (XmlNode node in element.ChildNodes)
            {
                if (node.Name == Setting.SettingTagName)
                {
                    var setting = new Setting();
                    setting.Read(node);

                    UpdateItem(setting.Key, setting, "ReadXml");
                }
            }
        }

        private void Write(string fullPath)
        {
            // FileMode.Create truncates an existing file, so the file ends up holding exactly the
            // in-memory set.
            using (var fs = new FileStream(fullPath, FileMode.Create, FileAccess.Write))
            using (var writer = new XmlTextWriter(fs, Encoding.UTF8) { Formatting = Formatting.Indented })
            {
                writer.Formatting = Formatting.Indented;

                Write(writer);
            }
        }

        private void Write(XmlTextWriter writer)
        {
            // The lock spans the whole loop so the dictionary cannot change while it is being
            // written.
            lock (this)
            {
                writer.WriteStartElement(SettingsTagName);
                writer.WriteAttributeString(XmlNsAttributeName, XmlNsAttributeValue);
                writer.WriteAttributeString(XsiNoNamespaceSchemaAttributeName, XsiNoNamespaceSchemaAttributeValue);
                foreach (var setting in Items.Values)
                {
                    setting.Write(writer);
                }

                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Every exception, including the ArgumentException from GetFileFullPath, is logged and not
        /// rethrown.
        /// </summary>
        public void Serialize()
        {
            try
            {
                var fileFullPath = GetFileFullPath();
                // Creates the target directory first, since the FileStream needs it to exist.
                DirHelper.PrepareDirectory(Path.GetDirectoryName(fileFullPath));

                Write(fileFullPath);
            }
            catch (Exception ex)
            {
                WixLogger.Exception(WixLogger.CurrentSource, ex);
            }
        }

        public void Delete()
        {
            var filePath = GetFileFullPath();
            var installFileDeleter = new InstallFileDeleter();

            if (File.Exists(filePath))
            {
                installFileDeleter.DeleteFileForced(filePath);
            }

            // The whole directory holding the settings file is deleted, including anything else
            // stored there.
            var directoryPath = Path.GetDirectoryName(filePath);
            if (Directory.Exists(directoryPath))
            {
                installFileDeleter.DeleteDirectoryForced(directoryPath);
            }
        }

        /// <summary>
        /// Inserts or replaces the entry under the lock. If an ArgumentException occurs, it is
        /// logged with key, value, caller and instance id, and the entry is overwritten if the key
        /// already exists.
        /// </summary>
        private void UpdateItem(string key, Setting value, string calledBy)
        {
            var result = false;

            lock (this)
            {
                try
                {
                    if (Items.ContainsKey(key))
                    {
                        Items[key] = value;
                    }
                    else
                    {
                        Items.Add(key, value);
                    }

                    result = true;
                }
                catch (ArgumentException ex)
                {
                    WixLogger.Exception(GetClassMethodInfo(MethodBase.GetCurrentMethod()?.Name) + ": key='" + key + "' value='" + value.Value + "' calledBy='" + calledBy + "' AObject='" + AObjectId + "'" , ex);
                }

                if (!result && Items.ContainsKey(key))
                {
                    Items[key] = value;
                }
            }
        }

        private string GetFileFullPath()
        {
            // Throws only when both the engine wrapper and the compact name are null.
            if ((InstallerVariables.InstallEngineWrapper == null) && (InstallerCompactName == null))
            {
                ThrowInstallerCompactNameNotInitialized(MethodBase.GetCurrentMethod()?.Name);
            }

            // Writes the name into shared static state each time, so SettingFileFullPath is
            // resolved with this instance's name.
            InstallerVariables.InstallerCompactName = InstallerCompactName;

            return InstallerVariables.SettingFileFullPath;
        }

        private static string GetClassMethodInfo(string methodName)
        {
            return ReflectHelper.GetClassMethodInfo(MethodBase.GetCurrentMethod()?.DeclaringType, methodName);
        }

        private static void ThrowInstallerCompactNameNotInitialized(string methodName)
        {
            throw new ArgumentException(GetClassMethodInfo(methodName) + " Property InstallerCompactName is not initialized.");
        }
    }
}
