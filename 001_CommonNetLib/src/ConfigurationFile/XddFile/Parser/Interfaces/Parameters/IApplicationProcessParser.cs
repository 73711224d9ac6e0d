using System.Xml;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Parameters
{
    /// <summary>
    /// Builds the application process from its node.
    /// </summary>
    public interface IApplicationProcessParser
    {
        CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.IApplicationProcess Parse(XmlNode applicationProcessNode);
    }
}
