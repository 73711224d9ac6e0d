/*
 * Declares the contract that converts one XML condition node into an ICondition object.
 */
namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Parameters.Constraints
{
    using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.Constraints;
    using System.Xml;

    public interface IConditionParser
    {
        ICondition Parse(XmlNode conditionNode);

    }
}
