/*
 * Declares the contract that converts one XML else condition node into an IElseCondition object.
 */
namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Parameters.Constraints
{
    using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.Constraints;
    using System.Xml;

    public interface IElseConditionParser
    {
        IElseCondition Parse(XmlNode elseConditionNode);

    }
}
