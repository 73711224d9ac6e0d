/*
 * Declares the contract that converts one XML parameter default value node into an IDefaultValue
 * object.
 */
namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Parameters.Constraints
{
    using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.Constraints;
    using System.Xml;

    public interface IDefaultValueParser
    {
        IDefaultValue Parse(XmlNode parameterDefaultValueNode);

    }
}
