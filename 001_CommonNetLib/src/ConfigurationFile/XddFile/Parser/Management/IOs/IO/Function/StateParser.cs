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
  /// Class for parsing the state in the XDD format.
  /// </summary>
  public class StateParser : DataElementParser, IStateParser
  {
    #region Methods (1)
      
    // Public Methods (1) 

    /// <summary>
    /// Parses the defined node and returns the state.
    /// </summary>
    /// <param name="stateNode">The parent node of the state.</param>
    /// <returns>The read state.</returns>
    public IState Parse(XmlNode stateNode)
    {
      // Either reference stays null when its element is missing from the state node.
      IDataElementReference parameterReference =null;
      IDataElementReference structureVariableReference = null;
      foreach (XmlNode node in stateNode)
      {
        // A repeated element overwrites the earlier one; unknown children are skipped.
        if (node.Name == XmlConstants.ElementParamIdRef)
        {
          parameterReference = ParseParameterReference(node);
        }
        else if (node.Name == XmlConstants.ElementVarDeclarationIdRef)
        {
          structureVariableReference = ParseStructureVariableReference(node);
        }
      }
      State state = new State(parameterReference, structureVariableReference);  
      return state;
    }

    #endregion Methods
  }
}
