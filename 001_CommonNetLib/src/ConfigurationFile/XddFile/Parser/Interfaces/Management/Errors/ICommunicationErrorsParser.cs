/*
 * Builds the ICommunicationErrors collection from the XML node enclosing communication errors.
 */
using System.Xml;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.Errors
{
    public interface ICommunicationErrorsParser
    {
        CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Errors.ICommunicationErrors Parse(XmlNode communicationErrorsNode);
    }
}
