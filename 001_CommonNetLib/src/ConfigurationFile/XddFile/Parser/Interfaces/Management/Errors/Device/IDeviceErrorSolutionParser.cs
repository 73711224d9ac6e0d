/*
 * Builds an IDeviceErrorSolution data object from a device-error solution XML node.
 */
using System.Xml;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.Errors.Device
{
    public interface IDeviceErrorSolutionParser
    {
        CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Errors.Device.IDeviceErrorSolution Parse(XmlNode deviceErrorSolutionNode);
    }
}
