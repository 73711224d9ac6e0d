using System.Collections.Generic;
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
  /// Class for parsing the input output direction in the XDD format.
  /// </summary>
  public class InputOutputDirectionParser : DataElementParser, IInputOutputDirectionParser
  {
    #region Methods (1) 

    // Public Methods (1) 

    /// <summary>
    /// Parses the defined node and returns the input output direction.
    /// </summary>
    /// <param name="inputOutputDirectionNode">
    /// The parent node of the input output direction.
    /// </param>
    /// <returns>The read input output direction.</returns>
    public IInputOutputDirection Parse(XmlNode inputOutputDirectionNode)
    {
      // Stays the empty string when no value element is present, so callers cannot tell a missing
      // value from an empty one.
      string value = string.Empty;
      IDataElementReference enumerationEntryReference = null;
      List<ILabel> labelList = new List<ILabel>();
      IFunctionalitySelection functionalitySelection = null;
      // Only the label children accumulate. For value, reference and selection, a repeated element
      // replaces the earlier one.
      foreach (XmlNode node in inputOutputDirectionNode) {
        if (node.Name == XmlConstants.ElementValue) {
          value =
            this.ReadNodeContent(node, XmlConstants.ElementValue);
        }
        else if (node.Name == XmlConstants.ElementEnumEntryIdRef) {
          enumerationEntryReference = ParseEnumerationEntryReference(node);
        }
        else if (node.Name == XmlConstants.ElementLabel) {
          ILabel temporaryLabel = ParseLabel(node);
          labelList.Add(temporaryLabel);
        }
        else if (node.Name == XmlConstants.ElementFunctionalitySelection) {
          functionalitySelection = ParseFunctionalitySelection(node);
        }
      }
      // All four parts may be left at their defaults, and the object is still built.
      InputOutputDirection inputOutputDirection =
        new InputOutputDirection(value, enumerationEntryReference, labelList, functionalitySelection);
      return inputOutputDirection;
    }

    #endregion Methods
  }
}
