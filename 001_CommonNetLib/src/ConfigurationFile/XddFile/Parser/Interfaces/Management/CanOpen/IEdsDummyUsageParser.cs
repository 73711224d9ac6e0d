/*
 * Builds an IEdsDummyUsage data object from the matching XML node.
 */
using System.Xml;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.CanOpen
{
    public interface IEdsDummyUsageParser
    {
        CommonNetLib.ConfigurationFile.Interfaces.Data.Management.CanOpen.IEdsDummyUsage Parse(XmlNode edsDummyUsageNode);
    }
}
