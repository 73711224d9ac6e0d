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
  /// Class for parsing the mask in the XDD format.
  /// </summary>
  public class MaskParser : DataElementParser, IMaskParser
  {
    #region Methods (1)

    // Public Methods (1) 

    /// <summary>
    /// Parses the defined node and returns the mask.
    /// </summary>
    /// <param name="maskNode">The parent node of the mask.</param>
    /// <returns>The read mask.</returns>
    public IMask Parse(XmlNode maskNode)
    {
      // Each reference remains null unless its element is present.
      IDataElementReference parameterReference = null;
      IDataElementReference structureVariableReference = null;
      foreach (XmlNode node in maskNode)
      {
        // A later duplicate element replaces the earlier one; other children are ignored.
        if (node.Name == XmlConstants.ElementParamIdRef)
        {
          parameterReference = ParseParameterReference(node);
        }
        else if (node.Name == XmlConstants.ElementVarDeclarationIdRef)
        {
          structureVariableReference = ParseStructureVariableReference(node);
        }
      }
      Mask mask = new Mask(parameterReference, structureVariableReference);
      return mask;
    }
    #endregion Methods
  }
}
