/*
 * Reads a structured parameter element into a StructuredParameterEntry holding just its unique id,
 * index and labels. Its member parameters are not parsed here; ParameterListParser appends them
 * later when parameter entries with the same index arrive.
 */
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;
using CommonNetLib.ConfigurationFile.XddFile.Data.Parameters;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces;
using System.Collections.Generic;
using System.Xml;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Parameters
{
    public class StructuredParameterParser : DataElementParser, IStructuredParameterParser
    {
        public IStructuredParameterEntry Parse(XmlNode structuredParameterNode)
        {
            var uniqueId = ReadNodeUniqueId(structuredParameterNode);

            // Index stays 0 without an Index child and takes the last one if repeated; labels are
            // kept in document order.
            ushort index = 0;
            var labels = new List<ILabel>();

            foreach (XmlNode childNode in structuredParameterNode)
            {
                if (childNode.Name == XmlConstants.ElementIndex)
                {
                    ReadNodeContent(childNode, XmlConstants.ElementIndex, ref index);
                }
                else if (childNode.Name == XmlConstants.ElementLabel)
                {
                    var label = ParseLabel(childNode);
                    labels.Add(label);
                }
            }
            return new StructuredParameterEntry(uniqueId, index, labels);
        }
    }
}
