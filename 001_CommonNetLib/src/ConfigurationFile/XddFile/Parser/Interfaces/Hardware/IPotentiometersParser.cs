/*
 * Builds the IPotentiometers collection object from a potentiometers XML node.
 */
using System.Xml;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Hardware
{
    public interface IPotentiometersParser
    {
        CommonNetLib.ConfigurationFile.Interfaces.Data.Hardware.IPotentiometers Parse(XmlNode potentiometersNode);
    }
}
