/*
 * Reads a communication error's unique id and name attribute from the element. It then takes the
 * error code from a child element's content and collects any label children through the inherited
 * label parsing. The four values are passed together to the CommunicationError constructor.
 */
using System.Collections.Generic;
using System.Xml;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Errors.Communication;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;
using CommonNetLib.ConfigurationFile.XddFile.Data.Management.Errors.Communication;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.Errors.Communication;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Management.Errors.Communication
{
    /// <summary>
    /// Parses the "CommunicationError" XddFile element and returns a new CommunicationError instance.
    /// </summary>
    public class CommunicationErrorParser : DataElementParser, ICommunicationErrorParser
    {
        #region ICommunicationErrorParser Members

        public ICommunicationError Parse(XmlNode communicationErrorNode)
        {
            var id = ReadNodeUniqueId(communicationErrorNode);
            var name = ReadNodeAttributeValue(communicationErrorNode, XmlConstants.AttributeName);
            // Remains an empty string when there is no error-code child; with several such
            // children, the last one's content is kept.
            var errorCode = string.Empty;
            var labels = new List<ILabel>();

            // Children other than error code and label are skipped, and labels keep their document
            // order.
            foreach (XmlNode childNode in communicationErrorNode)
            {
                if (childNode.Name == XmlConstants.ElementErrorCode)
                {
                    errorCode = ReadNodeContent(childNode, XmlConstants.ElementErrorCode);
                }

                else if (childNode.Name == XmlConstants.ElementLabel)
                {
                    var label = ParseLabel(childNode);
                    labels.Add(label);
                }
            }

            return new CommunicationError(id, name, errorCode, labels);
        }

        #endregion
    }
}
