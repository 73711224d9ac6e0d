/*
 * Builds the IDeviceErrors collection from the XML node enclosing device errors.
 */
using System.Xml;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.Errors
{
    public interface IDeviceErrorsParser
    {
        CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Errors.IDeviceErrors Parse(XmlNode deviceErrorsNode);
    }
}
