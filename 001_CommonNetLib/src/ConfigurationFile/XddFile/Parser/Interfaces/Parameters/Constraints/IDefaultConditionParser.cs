/*
 * Declares the contract that converts one XML default condition node into an IDefaultCondition
 * object.
 */
namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Parameters.Constraints
{
    using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.Constraints;
    using System.Xml;

    public interface IDefaultConditionParser
    {
        IDefaultCondition Parse(XmlNode defaultConditionNode);

    }
}
