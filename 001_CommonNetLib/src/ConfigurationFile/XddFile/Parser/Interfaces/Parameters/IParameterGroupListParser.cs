using System.Xml;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Parameters
{
    /// <summary>
    /// Builds the parameter group list from its node.
    /// </summary>
    public interface IParameterGroupListParser
    {
        CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.IParameterGroupList Parse(XmlNode parameterGroupListNode);
    }
}
