/*
 * Declares the contract that converts one XML support case node into an ISupportCase object.
 */
namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Parameters.Constraints
{
    using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.Constraints;
    using System.Xml;

    public interface ISupportCaseParser
    {
        ISupportCase Parse(XmlNode supportCaseNode);

    }
}
