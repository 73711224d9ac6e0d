/*
 * Builds one ICtoParameter data object from a CTO parameter node.
 */
using System.Xml;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.CTO
{
    public interface ICtoParameterParser
    {
        CommonNetLib.ConfigurationFile.Interfaces.Data.Management.CTO.ICtoParameter Parse(XmlNode ctoParameterNode);
    }
}
