using System.Collections.Generic;
using System.Xml;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.IOs.IO.Function;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;
using CommonNetLib.ConfigurationFile.XddFile.Data.Management.IOs.IO.Function;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Common;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Common;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.IOs.IO.Function;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Management.IOs.IO.Function
{
  /// <summary>
  /// Class for parsing the functionality states in the XDD format.
  /// </summary>
  public class FunctionalityStatesParser : IFunctionalityStatesParser
  {
    #region Methods (3)
      
    // Public Methods (1) 

    /// <summary>
    /// Parses the defined node and returns the functionality states.
    /// </summary>
    /// <param name="functionalityStatesNode">
    /// The parent node of the functionality states.
    /// </param>
    /// <returns>The read functionality states.</returns>
    public IFunctionalityStates Parse(XmlNode functionalityStatesNode)
    {
      // Collects every matching child in document order. A node with no matching children gives an
      // empty collection, not null.
      List<IFunctionalityState> functionalityStatesList = new List<IFunctionalityState>();
      foreach (XmlNode functionalityStateNode in functionalityStatesNode) {
        // Children with any other name, including comments and text, are skipped silently.
        if (functionalityStateNode.Name == XmlConstants.ElementFunctionalityState) {
          IFunctionalityState functionalityState = ParseFunctionalityState(functionalityStateNode);
          functionalityStatesList.Add(functionalityState);
        }
      }
      FunctionalityStates functionalityStates = new FunctionalityStates(functionalityStatesList);
      return functionalityStates;
    }

    // Private Methods (1) 

    /// <summary>
    /// Parses the functionality state.
    /// </summary>
    /// <param name="functionalityStateNode">The parent node of the functionality state.</param>
    /// <returns>The read functionality state.</returns>
    private IFunctionalityState ParseFunctionalityState(XmlNode functionalityStateNode)
    {
      // A new parser is created for each state, through the virtual factory, so subclasses can
      // substitute it.
      IFunctionalityStateParser functionalityStateParser = CreateFunctionalityStateParser();
      IFunctionalityState functionalityState = functionalityStateParser.Parse(functionalityStateNode);
      return functionalityState;
    }

    /// <summary>
    /// Creates a parser for functionality states.
    /// </summary>
    /// <returns>A concrete parser for functionality states.</returns>
    protected virtual IFunctionalityStateParser CreateFunctionalityStateParser()
    {
      // This is the default parser; override it to change how a single state is read.
      IFunctionalityStateParser functionalityStateParser = new FunctionalityStateParser();
      return functionalityStateParser;
    }
    #endregion Methods
  }
}
