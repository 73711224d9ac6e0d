/*
 * Declares the contract that converts one XML spinner mode node into an ISpinnerMode object.
 */
namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Parameters.Constraints
{
    using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.Constraints;
    using System.Xml;

    public interface ISpinnerModeParser
    {
        ISpinnerMode Parse(XmlNode spinnerModeNode);

    }
}
