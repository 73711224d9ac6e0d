/*
 * Creates a Potentiometer from a single element using only two attributes, its unique id and its
 * id attribute; child nodes are not read.
 */
using System.Xml;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Hardware;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;
using CommonNetLib.ConfigurationFile.XddFile.Data.Hardware;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Hardware;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Hardware
{
    public class PotentiometerParser : XmlParser, IPotentiometerParser
    {
        public IPotentiometer Parse(XmlNode potentiometerNode)
        {
            string uniqueId;
            string identifier;
            ReadAttributes(potentiometerNode, out uniqueId, out identifier);

            return new Potentiometer(uniqueId, identifier);
        }

        /// <summary>
        /// The unique id is read through the XmlParser base helper and the identifier from the id
        /// attribute, and both go straight to the Potentiometer constructor.
        /// </summary>
        private void ReadAttributes(XmlNode potentiometerNode, out string uniqueId, out string identifier)
        {
            uniqueId = ReadNodeUniqueId(potentiometerNode);

            identifier = ReadNodeAttributeValue(potentiometerNode, XmlConstants.AttributeId);
        }
    }
}
