/*
 * Collects every communication-error child of a communication-errors element into a
 * CommunicationErrors list. Each child is handed to a parser from the virtual
 * CreateCommunicationErrorParser. The class reads nothing from the node itself and does not derive
 * from XmlParser.
 */
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Errors.Communication;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Errors;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;
using CommonNetLib.ConfigurationFile.XddFile.Data.Management.Errors;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.Errors;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.Errors.Communication;
using System.Collections.Generic;
using System.Xml;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Management.Errors
{
    public class CommunicationErrorsParser : ICommunicationErrorsParser
    {
        public ICommunicationErrors Parse(XmlNode communicationErrorsNode)
        {
            // Results are kept in document order. When there are no matching children,
            // CommunicationErrors receives an empty list, not null.
            var communicationError = new List<ICommunicationError>();

            foreach (XmlNode childNode in communicationErrorsNode)
            {
                if (childNode.Name == XmlConstants.ElementCommunicationError)
                {
                    var communicationErrors = ParseCommunicationError(childNode);
                    communicationError.Add(communicationErrors);
                }
            }

            return new CommunicationErrors(communicationError);
        }

        private ICommunicationError ParseCommunicationError(XmlNode communicationErrorNode)
        {
            // A new parser is created for each child, so an overridden factory is called once per
            // error element.
            var communicationErrorParser = CreateCommunicationErrorParser();
            return communicationErrorParser.Parse(communicationErrorNode);
        }

        protected virtual ICommunicationErrorParser CreateCommunicationErrorParser()
        {
            return new Communication.CommunicationErrorParser();
        }
    }
}
