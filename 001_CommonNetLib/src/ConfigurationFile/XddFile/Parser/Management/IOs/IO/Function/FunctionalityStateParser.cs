using System.Xml;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.IOs.IO.Function;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;
using CommonNetLib.ConfigurationFile.XddFile.Data.Management.IOs.IO.Function;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Common;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.IOs.IO.Function;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Management.IOs.IO.Function
{
  /// <summary>
  /// Class for parsing the functionality state in the XDD format.
  /// </summary>
  public class FunctionalityStateParser : DataElementParser, IFunctionalityStateParser
  {
    #region Methods (1)

    // Public Methods (1) 

    /// <summary>
    /// Parses the defined node and returns the functionality state.
    /// </summary>
    /// <param name="functionalityStateNode">The parent node of the functionality state.</param>
    /// <returns>The read functionality state.</returns>
    public IFunctionalityState Parse(XmlNode functionalityStateNode)
    {
      // Each reference stays null when absent, and both are passed on as they are, even when null.
      IDataElementReference parameterReference = null;
      IDataElementReference structureVariableReference = null;
      foreach (XmlNode node in functionalityStateNode)
      {
        // Exact-name match on direct children only. A repeated element keeps its last value.
        if (node.Name == XmlConstants.ElementParamIdRef)
        {
          parameterReference = ParseParameterReference(node);
        }
        else if (node.Name == XmlConstants.ElementVarDeclarationIdRef)
        {
          structureVariableReference = ParseStructureVariableReference(node);
        }
      }
      FunctionalityState functionalityState = 
        new FunctionalityState(parameterReference, structureVariableReference);
      return functionalityState;
    }

    #endregion Methods
  }
}
