/*
 * Builds an IFunctionalitySelection data object for an IO function from its XML node.
 */
using System.Xml;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.IOs.IO.Function
{
    public interface IFunctionalitySelectionParser
    {
        CommonNetLib.ConfigurationFile.Interfaces.Data.Management.IOs.IO.Function.IFunctionalitySelection Parse(XmlNode functionalitySelectionNode);
    }
}
