/*
 * Collects every connectors element under a connectors-list node into a ConnectorsList, parsing
 * each one through a connectors parser from the overridable factory. Other child nodes, such as
 * text or comments, fail the name check and are skipped, and a node with no connectors children
 * gives an empty list.
 */
using System.Collections.Generic;
using System.Xml;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Hardware;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;
using CommonNetLib.ConfigurationFile.XddFile.Data.Hardware;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Hardware;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Hardware
{
    public class ConnectorsListParser : IConnectorsListParser
    {
        public IConnectorsList Parse(XmlNode connectorsListNode)
        {
            List<IConnectors> connectorsList = new List<IConnectors>();

            foreach (XmlNode childNode in connectorsListNode)
            {
                if (childNode.Name == XmlConstants.ElementConnectors)
                {
                    IConnectors connectors = ParseConnectors(childNode);

                    connectorsList.Add(connectors);
                }
            }

            return new ConnectorsList(connectorsList);
        }

        private IConnectors ParseConnectors(XmlNode connectorsNode)
        {
            IConnectorsParser connectorsParser = CreateConnectorsParser();

            return connectorsParser.Parse(connectorsNode);
        }

        /// <summary>
        /// A new parser is created for each connectors element; override this to supply a different
        /// implementation.
        /// </summary>
        protected virtual IConnectorsParser CreateConnectorsParser()
        {
            return new ConnectorsParser();
        }
    }
}
