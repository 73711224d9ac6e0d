/*
 * Reads a node's named content or attribute into a caller's variable through a ref parameter of
 * any type T.
 */
using System.Xml;

namespace CommonNetLib.ConfigurationFile.Interfaces.Parser
{
    public interface IXmlParser
    {
        void ReadNodeContent<T>(XmlNode node, string nodeName, ref T value);

        void ReadNodeAttributeValue<T>(XmlNode node, string attributeName, ref T value);
    }
}
