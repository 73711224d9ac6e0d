using System.Xml;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces
{
    /// <summary>
    /// Builds the device profile from the document.
    /// </summary>
    public interface IXddParser
    {
        CommonNetLib.ConfigurationFile.Interfaces.Data.IDeviceProfile Parse(XmlDocument document);
    }
}
