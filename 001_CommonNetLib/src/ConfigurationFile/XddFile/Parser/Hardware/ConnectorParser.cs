/*
 * Builds one Connector from a connector XML element. Its attributes give the unique id,
 * identifier, type and numeric index, and its child elements are then scanned for labels and a
 * functionality selection. Each label and functionality-selection element goes to a separate
 * parser, which the overridable factory methods create fresh for each child. The gathered values
 * go into a single Connector constructor call.
 */
using System.Collections.Generic;
using System.Xml;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Hardware;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.IOs.IO.Function;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;
using CommonNetLib.ConfigurationFile.XddFile.Data.Hardware;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Common;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Converters;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Common;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Hardware;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.IOs.IO.Function;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Management.IOs.IO.Function;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Hardware
{
    public class ConnectorParser : XmlParser, IConnectorParser
    {
        public IConnector Parse(XmlNode connectorNode)
        {
            string uniqueId;
            string identifier;
            ConnectorType type;
            int index;
            // Attributes are read before any child is visited, so an invalid index stops the parse
            // before any label is built.
            ReadAttributes(connectorNode, out uniqueId, out identifier, out type, out index);

            // Labels accumulate in document order, and the functionality selection stays null when
            // the element has no such child.
            List<ILabel> label = new List<ILabel>();
            IFunctionalitySelection functionalitySelection = null;

            foreach (XmlNode childNode in connectorNode)
            {
                if (childNode.Name == XmlConstants.ElementLabel)
                {
                    ILabel parsedLabel = ParseLabel(childNode);

                    label.Add(parsedLabel);
                }
                else if (childNode.Name == XmlConstants.ElementFunctionalitySelection)
                {
                    // If several functionality-selection children appear, each one overwrites the
                    // previous, so the last one wins.
                    functionalitySelection = ParseFunctionalitySelection(childNode);
                }
            }

            Connector connector = new Connector(uniqueId, identifier, type, index, label, functionalitySelection);
            return connector;
        }

        private void ReadAttributes(
            XmlNode connectorNode,
            out string uniqueId, 
            out string identifier, 
            out ConnectorType type,
            out int index)
        {
            uniqueId = ReadNodeUniqueId(connectorNode);

            identifier = ReadNodeAttributeValue(connectorNode, XmlConstants.AttributeId);

            string typeString = ReadNodeAttributeValue(connectorNode, XmlConstants.AttributeType);
            type = ConnectorTypeConverter.Convert(typeString);

            string indexString = ReadNodeAttributeValue(connectorNode, XmlConstants.AttributeIndex);
            // int.Parse throws when the attribute text isn't a valid integer, for example "3a".
            // Nothing here catches it, so the whole connector parse fails.
            index = int.Parse(indexString);
        }

        private ILabel ParseLabel(XmlNode labelNode)
        {
            ILabelParser labelParser = CreateLabelParser();

            return labelParser.ParseLabel(labelNode);
        }

        private IFunctionalitySelection ParseFunctionalitySelection(XmlNode functionalitySelectionNode)
        {
            IFunctionalitySelectionParser functionalitySelectionParser =
                CreateFunctionalitySelectionParser();

            return functionalitySelectionParser.Parse(functionalitySelectionNode);
        }

        /// <summary>
        /// This factory is virtual so a derived parser can substitute its own label parser, and it
        /// is called once per label element.
        /// </summary>
        protected virtual ILabelParser CreateLabelParser()
        {
            return new LabelParser();
        }

        protected virtual IFunctionalitySelectionParser CreateFunctionalitySelectionParser()
        {
            return new FunctionalitySelectionParser();
        }
    }
}
