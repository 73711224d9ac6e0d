/*
 * Builds one IPotentiometer data object from a potentiometer XML node.
 */
using System.Xml;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Hardware
{
    public interface IPotentiometerParser
    {
        CommonNetLib.ConfigurationFile.Interfaces.Data.Hardware.IPotentiometer Parse(XmlNode potentiometerNode);
    }
}
