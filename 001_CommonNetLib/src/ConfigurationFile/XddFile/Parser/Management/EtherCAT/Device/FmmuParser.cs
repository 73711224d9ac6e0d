/*
 * Wraps the text content of a single fmmu element in an Fmmu. The content is read through the base
 * ReadNodeContent with the element name, and no attributes are read.
 */
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.EtherCAT.Device;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;
using CommonNetLib.ConfigurationFile.XddFile.Data.Management.EtherCAT.Device;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.EtherCAT.Device;
using System.Xml;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Management.EtherCAT.Device
{
    public class FmmuParser : XmlParser, IFmmuParser
    {
        public IFmmu Parse(XmlNode fmmuNode)
        {
            return new Fmmu(ReadNodeContent(fmmuNode, XmlConstants.ElementFmmu));
        }
    }
}
