/*
 * Represents one key/value entry as a Setting XML element with Key and Value attributes. Settings
 * builds one per child element when loading and calls Write on each when saving.
 */
using System.Text;
using System.Xml;
using InstallerNetLib.Helpers;

namespace InstallerBL.Application.Bootstrapper.Common.Persistence.Settings
{
    public class Setting
    {
        public const string SettingTagName = "Setting";
        private const string KeyAttributeName = "Key";
        private const string ValueAttributeName = "Value";

        public Setting()
        {
        }

        public Setting(string key, string value)
        {
            Key = key;
            Value = value;
        }

        public string Key { get; set; }

        public string Value { get; set; }

        /// <summary>
        /// A missing attribute or attribute collection leaves Key or Value null instead of
        /// throwing.
        /// </summary>
        public void Read(XmlNode element)
        {
            Key = element.Attributes?[KeyAttributeName]?.Value;
            Value = element.Attributes?[ValueAttributeName]?.Value;
        }

        /// <summary>
        /// Writes one self-contained element; the caller owns the writer and the surrounding
        /// Settings element.
        /// </summary>
        public void Write(XmlTextWriter writer)
        {
            writer.WriteStartElement(SettingTagName);
            writer.WriteAttributeString(KeyAttributeName, Key);
            writer.WriteAttributeString(ValueAttributeName, Value);
            writer.WriteEndElement();
        }

        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.AppendLine("Setting: " + (Key ?? "null") + " = " + (Value ?? "null") + " ");

            return sb.ToString();
        }
    }
}
