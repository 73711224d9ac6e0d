/*
 * Reads a type element's product code and revision number attributes as unsigned integers, plus
 * its text content, and packs them into a Type.
 */
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.EtherCAT.Device;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;
using CommonNetLib.ConfigurationFile.XddFile.Data.Management.EtherCAT.Device;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.EtherCAT.Device;
using System.Xml;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Management.EtherCAT.Device
{
    public class TypeParser : XmlParser, ITypeParser
    {
        public IType Parse(XmlNode typeNode)
        {
            // Both values start at 0 and are read without first checking whether the attribute
            // exists. SyncManagerParser, by contrast, checks its optional attributes before
            // reading them.
            uint productCode = 0;
            ReadNodeAttributeValue(typeNode, XmlConstants.AttributeProductCode, ref productCode);

            uint revisionNo = 0;
            ReadNodeAttributeValue(typeNode, XmlConstants.AttributeRevisionNo, ref revisionNo);

            var esiType = ReadNodeContent(typeNode, XmlConstants.ElementTypeEsi);

            return new Type(productCode, revisionNo, esiType);
        }
    }
}
