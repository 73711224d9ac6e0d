/*
 * Builds one ICommunicationError from a single communication-error XML node;
 * ICommunicationErrorsParser takes the enclosing node.
 */
using System.Xml;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.Errors.Communication
{
    public interface ICommunicationErrorParser
    {
        CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Errors.Communication.ICommunicationError Parse(XmlNode communicationErrorNode);
    }
}
