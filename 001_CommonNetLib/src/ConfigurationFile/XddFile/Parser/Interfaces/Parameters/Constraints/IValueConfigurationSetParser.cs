/*
 * Declares the contract that converts one XML value configuration set node into an
 * IValueConfigurationSet object.
 */
namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Parameters.Constraints
{
    using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.Constraints;
    using System.Xml;

    public interface IValueConfigurationSetParser
    {
        IValueConfigurationSet Parse(XmlNode valueConfigurationSetNode);

    }
}
