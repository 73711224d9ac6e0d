/*
 * Declares the contract that converts one XML conditional support node into an IConditionalSupport
 * object.
 */
namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Parameters.Constraints
{
    using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.Constraints;
    using System.Xml;

    public interface IConditionalSupportParser
    {
        IConditionalSupport Parse(XmlNode conditionalSupportNode);

    }
}
