/*
 * Parses a connectors group: its unique id is read, and its kind-of-access attribute becomes a
 * ConnectorsAccessibility. Each connector child element is then delegated to a connector parser in
 * document order. The resulting Connectors object holds the id, the accessibility and the
 * connector list, which is empty when the node has no connector children.
 */
using System.Collections.Generic;
using System.Xml;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Hardware;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;
using CommonNetLib.ConfigurationFile.XddFile.Data.Hardware;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Hardware;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Hardware
{
    public class ConnectorsParser : XmlParser, IConnectorsParser
    {
        public IConnectors Parse(XmlNode connectorsNode)
        {
            string uniqueId;
            ConnectorsAccessibility accessibility;
            ReadAttributes(connectorsNode, out uniqueId, out accessibility);

            List<IConnector> connectors = new List<IConnector>();

            foreach (XmlNode childNode in connectorsNode)
            {
                // Only elements with the connector name are parsed; whitespace, comments and other
                // elements are ignored.
                if (childNode.Name == XmlConstants.ElementConnector)
                {
                    IConnector connector = ParseConnector(childNode);

                    connectors.Add(connector);
                }
            }

            return new Connectors(uniqueId, accessibility, connectors);
        }

        private void ReadAttributes(XmlNode connectorsNode, out string uniqueId, 
            out ConnectorsAccessibility accessibility)
        {
            uniqueId = ReadNodeUniqueId(connectorsNode);

            string accessibilityString = ReadNodeAttributeValue(connectorsNode, XmlConstants.AttributeKindOfAccess);
            accessibility = ParseAccessibility(accessibilityString);
        }

        /// <summary>
        /// Maps "Controller" and "Axis" exactly. Any other spelling, different casing or null
        /// yields Undefined, so an unknown access kind never throws here.
        /// </summary>
        private ConnectorsAccessibility ParseAccessibility(string accessibility)
        {
            switch (accessibility)
            {
                case "Controller":
                    return ConnectorsAccessibility.Controller;

                case "Axis":
                    return ConnectorsAccessibility.Axis;

                default:
                    return ConnectorsAccessibility.Undefined;
            }
        }

        private IConnector ParseConnector(XmlNode connectorNode)
        {
            IConnectorParser connectorParser = CreateConnectorParser();

            return connectorParser.Parse(connectorNode);
        }

        /// <summary>
        /// This virtual factory is called once per connector element, which lets a subclass replace
        /// the per-connector parser.
        /// </summary>
        protected virtual IConnectorParser CreateConnectorParser()
        {
            return new ConnectorParser();
        }
    }
}
