/*
 * Builds one IFunctionalityState from a single functionality-state XML node.
 */
using System.Xml;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.IOs.IO.Function
{
    public interface IFunctionalityStateParser
    {
        CommonNetLib.ConfigurationFile.Interfaces.Data.Management.IOs.IO.Function.IFunctionalityState Parse(XmlNode functionalityStateNode);
    }
}
