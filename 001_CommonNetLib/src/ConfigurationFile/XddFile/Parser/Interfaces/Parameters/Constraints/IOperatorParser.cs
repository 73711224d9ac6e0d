/*
 * Declares the contract that converts one XML operator node into an IOperator object.
 */
namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Parameters.Constraints
{
    using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.Constraints;
    using System.Xml;

    public interface IOperatorParser
    {
        IOperator Parse(XmlNode operatorNode);

    }
}
