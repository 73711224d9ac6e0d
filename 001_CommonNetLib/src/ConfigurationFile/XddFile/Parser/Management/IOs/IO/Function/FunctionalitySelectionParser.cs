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
  /// Class for parsing the functionality selection in the XDD format.
  /// </summary>
  public class FunctionalitySelectionParser : DataElementParser, IFunctionalitySelectionParser 
  {
    #region Methods (1)

    // Public Methods (1) 

    /// <summary>
    /// Parses the defined node and returns the functionality selection.
    /// </summary>
    /// <param name="functionalitySelectionNode">
    /// The parent node of the functionality selection.
    /// </param>
    /// <returns>The read functionality selection.</returns>
    public IFunctionalitySelection Parse(XmlNode functionalitySelectionNode)
    {
      // Either reference stays null when its element is missing. A file may give a parameter
      // reference, a variable reference, both or neither.
      IDataElementReference parameterReference = null;
      IDataElementReference structureVariableReference = null;
      foreach (XmlNode node in functionalitySelectionNode)
      {
        // When an element is repeated, the last one wins. Other children are ignored.
        if (node.Name == XmlConstants.ElementParamIdRef)
        {
          parameterReference =ParseParameterReference(node);
        }
        else if (node.Name == XmlConstants.ElementVarDeclarationIdRef)
        {
          structureVariableReference = ParseStructureVariableReference(node);
        }
      }
      FunctionalitySelection functionalitySelection = 
        new FunctionalitySelection(parameterReference, structureVariableReference);
      return functionalitySelection;
    }

    #endregion Methods
  }
}
