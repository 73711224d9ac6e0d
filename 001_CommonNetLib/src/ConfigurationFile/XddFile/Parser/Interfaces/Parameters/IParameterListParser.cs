/*
 * Declares a parser turning an XML node into an IParameterList; ShowSubIndexZero is write-only, so
 * callers cannot read it back.
 */
namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Parameters
{
    using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters;
    using System.Xml;

    public interface IParameterListParser
    {
        bool ShowSubIndexZero { set; }

        IParameterList Parse(XmlNode parameterListNode);

    }
}
