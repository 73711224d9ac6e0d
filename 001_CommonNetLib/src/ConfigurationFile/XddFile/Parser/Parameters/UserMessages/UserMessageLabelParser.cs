/*
 * Reads a parameter-label or variable-label element of a user message. Both kinds gather the same
 * two optional references, a parameter id reference and a variable declaration id reference, and
 * only the name of the label element itself decides which type is built.
 */
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.UserMessages;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;
using CommonNetLib.ConfigurationFile.XddFile.Data.Parameters.UserMessages;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Parameters.UserMessages;
using System.Xml;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Parameters.UserMessages
{
    public class UserMessageLabelParser : DataElementParser, IUserMessageLabelParser
    {
        public IUserMessageElement Parse(XmlNode labelNode)
        {
            IDataElementReference parameterReference = null;
            IDataElementReference variableReference = null;
            // A missing reference stays null and a repeated one keeps its last occurrence.
            foreach (XmlNode childNode in labelNode.ChildNodes)
            {
                if (childNode.Name == XmlConstants.ElementParamIdRef)
                {
                    parameterReference = ParseParameterReference(childNode);
                }
                else if (childNode.Name == XmlConstants.ElementVarDeclarationIdRef)
                {
                    variableReference = ParseStructureVariableReference(childNode);
                }
            }
            // For any other element name nothing is built and null is returned, so callers receive
            // null rather than an exception.
            IUserMessageElement userMessageElement = null;
            if (labelNode.Name == XmlConstants.ElementParamLabel)
            {
                userMessageElement = new UserMessageParameterLabel(parameterReference, variableReference);
            }
            else if (labelNode.Name == XmlConstants.ElementVariableLabel)
            {
                userMessageElement = new UserMessageVariableLabel(parameterReference, variableReference);
            }
            return userMessageElement;
        }
    }
}
