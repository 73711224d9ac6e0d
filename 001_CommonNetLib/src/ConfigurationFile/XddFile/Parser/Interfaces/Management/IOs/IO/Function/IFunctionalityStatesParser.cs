/*
 * Builds the IFunctionalityStates collection from the node enclosing functionality states.
 */
using System.Xml;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.IOs.IO.Function
{
    public interface IFunctionalityStatesParser
    {
        CommonNetLib.ConfigurationFile.Interfaces.Data.Management.IOs.IO.Function.IFunctionalityStates Parse(XmlNode functionalityStatesNode);
    }
}
