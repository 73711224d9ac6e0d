/*
 * Builds a UserMessage from plain labels, parameter labels and variable labels, keeping them in
 * document order. Plain labels come from the inherited ParseLabel and are cast to message
 * elements; the other two kinds go through a label parser obtained from an overridable factory.
 * Children with other names are skipped.
 */
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.UserMessages;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;
using CommonNetLib.ConfigurationFile.XddFile.Data.Parameters.UserMessages;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Parameters.UserMessages;
using System.Collections.Generic;
using System.Xml;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Parameters.UserMessages
{
    public class UserMessageParser : DataElementParser, IUserMessageParser
    {
        public IUserMessage Parse(XmlNode userMessageNode)
        {
            var userMessageElements = new List<IUserMessageElement>();
            foreach (XmlNode childNode in userMessageNode.ChildNodes)
            {
                if (childNode.Name == XmlConstants.ElementLabel)
                {
                    // The explicit cast throws an InvalidCastException if the label object
                    // returned by ParseLabel does not implement IUserMessageElement.
                    IUserMessageElement label = (IUserMessageElement)ParseLabel(childNode);
                    userMessageElements.Add(label);
                }
                else if (childNode.Name == XmlConstants.ElementParamLabel)
                {
                    IUserMessageElement label = ParseUserMessageLabel(childNode);
                    userMessageElements.Add(label);
                }
                else if (childNode.Name == XmlConstants.ElementVariableLabel)
                {
                    IUserMessageElement label = ParseUserMessageLabel(childNode);
                    userMessageElements.Add(label);
                }
            }
            return new UserMessage(userMessageElements);
        }

        private IUserMessageElement ParseUserMessageLabel(XmlNode userMessageLabelNode)
        {
            // A fresh label parser is created for every label element, so no parser instance is
            // shared between them.
            return CreateUserMessageLabelParser().Parse(userMessageLabelNode);
        }

        /// <summary>
        /// Overriding this lets a subclass supply its own label parser.
        /// </summary>
        protected virtual IUserMessageLabelParser CreateUserMessageLabelParser()
        {
            return new UserMessageLabelParser();
        }
    }
}
