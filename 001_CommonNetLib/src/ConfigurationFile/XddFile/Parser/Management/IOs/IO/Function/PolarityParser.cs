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
  /// Class for parsing the polarity in the XDD format.
  /// </summary>
  public class PolarityParser : DataElementParser, IPolarityParser
  {
    #region Methods (1)
      
    // Public Methods (1) 

    /// <summary>
    /// Parses the defined node and returns the polarity.
    /// </summary>
    /// <param name="polarityNode">The parent node of the polarity.</param>
    /// <returns>The read polarity.</returns>
    public IPolarity Parse(XmlNode polarityNode)
    {
      // Both references default to null and stay null when their element is missing.
      IDataElementReference parameterReference = null;
      IDataElementReference structureVariableReference = null;
      foreach (XmlNode node in polarityNode)
      {
        // Only direct children with an exact name match are read, and the last occurrence wins.
        if (node.Name == XmlConstants.ElementParamIdRef)
        {
          parameterReference = ParseParameterReference(node);
        }
        else if (node.Name == XmlConstants.ElementVarDeclarationIdRef)
        {
          structureVariableReference = ParseStructureVariableReference(node);
        }
      }
      Polarity polarity = new Polarity(parameterReference, structureVariableReference);
      return polarity;
    }

    #endregion Methods
  }
}
