using System.Xml;

namespace InstallerBL.Application.Metadata.Catalogs.Bootstrap.InstallationState
{
    /// <summary>
    /// Base of the stored product states.
    /// </summary>
    public class InstallationStateBase
    {
        /// <summary>
        /// False when the attribute is missing or no bool.
        /// </summary>
        protected bool ReadBoolFromXmlNodeAttribute(XmlNode node, string attributeName)
        {
            bool.TryParse(node.Attributes?[attributeName]?.Value, out var value);
            return value;
        }
    }
}
