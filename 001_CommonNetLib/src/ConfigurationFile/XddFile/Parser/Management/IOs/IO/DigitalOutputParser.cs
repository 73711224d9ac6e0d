using System.Collections.Generic;
using System.Xml;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.IOs.IO;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.IOs.IO.Function;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;
using CommonNetLib.ConfigurationFile.XddFile.Data.Management.IOs.IO;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Common;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Common;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.IOs.IO;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.IOs.IO.Function;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Management.IOs.IO.Function;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Management.IOs.IO
{
  /// <summary>
  /// Class for parsing the digital output.
  /// </summary>
  public class DigitalOutputParser : XmlParser, IDigitalOutputParser
  {
    #region Methods (11) 
    // Public Methods (1)
    /// <summary>
    /// Parses the defined node and returns the digital output.
    /// </summary>
    /// <param name="digitalOutputNode">The parent node of the digital output.</param>
    /// <returns>The read digital output.</returns>
    public IDigitalOutput Parse(XmlNode digitalOutputNode)
    {
      // Read from the attributes of the output element before any of its children are visited.
      string uniqueId = ReadNodeUniqueId(digitalOutputNode);
      string label = ReadNodeAttributeValue(digitalOutputNode, XmlConstants.AttributeId);
      // Every label child is collected in document order. With none, the list stays empty rather
      // than null.
      List<ILabel> labels = new List<ILabel>();
      // The single-valued children stay null unless their element is present, and that null is
      // passed on to DigitalOutput.
      IFunctionalitySelection functionalitySelection = null;
      IFunctionalityState functionalityState = null;
      IPolarity polarity = null;
      IState state = null;
      // Only direct children are matched, by exact name. Unknown elements are ignored.
      foreach (XmlNode node in digitalOutputNode)
      {
        if (node.Name == XmlConstants.ElementLabel)
        {
          ILabel temporaryLabel = ParseLabel(node);
          labels.Add(temporaryLabel);
        }
        else if (node.Name == XmlConstants.ElementFunctionalitySelection)
        {
          // A duplicate element overwrites the earlier one, so only the last occurrence is kept.
          functionalitySelection = ParseFunctionalitySelection(node);
        }
        else if (node.Name == XmlConstants.ElementFunctionalityState)
        {
          functionalityState = ParseFunctionalityState(node);
        }
        else if (node.Name == XmlConstants.ElementPolarity)
        {
          polarity = ParsePolarity(node);
        }
        else if (node.Name == XmlConstants.ElementState)
        {
          state = ParseState(node);
        }
      }
      // The result is always a new object, even when the node has no recognised children.
      DigitalOutput digitalOutput = new DigitalOutput(
        uniqueId,
        label,
        labels,
        functionalitySelection,
        functionalityState,
        polarity,
        state);
      return digitalOutput;
    }
    // Private Methods (5) 
    /// <summary>
    /// Parses the functionality selection.
    /// </summary>
    /// <param name="functionalitySelectionNode">
    /// The parent node of the functionality selection.
    /// </param>
    /// <returns>The read functionality selection.</returns>
    private IFunctionalitySelection ParseFunctionalitySelection(XmlNode functionalitySelectionNode)
    {
      IFunctionalitySelectionParser functionalitySelectionParser = CreateFunctionalitySelectionParser();
      IFunctionalitySelection functionalitySelection =
        functionalitySelectionParser.Parse(functionalitySelectionNode);
      return functionalitySelection;
    }
    /// <summary>
    /// Parses the functionality state.
    /// </summary>
    /// <param name="functionalityStateNode">The parent node of the functionality state.</param>
    /// <returns>The read functionality state.</returns>
    private IFunctionalityState ParseFunctionalityState(XmlNode functionalityStateNode)
    {
      IFunctionalityStateParser functionalityStateParser = CreateFunctionalityStateParser();
      IFunctionalityState functionalityState = functionalityStateParser.Parse(functionalityStateNode);
      return functionalityState;
    }
    /// <summary>
    /// Parses the defined node and returns the label.
    /// </summary>
    /// <param name="labelNode">The parent node of the label.</param>
    /// <returns>The read label.</returns>
    private ILabel ParseLabel(XmlNode labelNode)
    {
      // Each call gets a fresh parser from the overridable factory, so no parser state carries
      // over between labels.
      ILabelParser labelParser = CreateLabelParser();
      ILabel label = labelParser.ParseLabel(labelNode);
      return label;
    }
    /// <summary>
    /// Parses the polarity.
    /// </summary>
    /// <param name="polarityNode">The parent node of the polarity.</param>
    /// <returns>The read polarity.</returns>
    private IPolarity ParsePolarity(XmlNode polarityNode)
    {
      IPolarityParser polarityParser = CreatePolarityParser();
      IPolarity polarity = polarityParser.Parse(polarityNode);
      return polarity;
    }
    /// <summary>
    /// Parses the state.
    /// </summary>
    /// <param name="stateNode">The parent node of the state.</param>
    /// <returns>The read state.</returns>
    private IState ParseState(XmlNode stateNode)
    {
      IStateParser stateParser = CreateStateParser();
      IState state = stateParser.Parse(stateNode);
      return state;
    }
    // Protected Methods (5) 
    /// <summary>
    /// Creates a parser for labels.
    /// </summary>
    /// <returns>A concrete parser for labels.</returns>
    protected virtual ILabelParser CreateLabelParser()
    {
      // This is the default implementation. Overriding any of the Create methods swaps one
      // sub-parser and leaves Parse unchanged.
      ILabelParser labelParser = new LabelParser();
      return labelParser;
    }
    /// <summary>
    /// Creates a parser for functionality selections.
    /// </summary>
    /// <returns>A concrete parser for functionality selections.</returns>
    protected virtual IFunctionalitySelectionParser CreateFunctionalitySelectionParser()
    {
      IFunctionalitySelectionParser functionalitySelectionParser = new FunctionalitySelectionParser();
      return functionalitySelectionParser;
    }
    /// <summary>
    /// Creates a parser for functionality states.
    /// </summary>
    /// <returns>A concrete parser for functionality states.</returns>
    protected virtual IFunctionalityStateParser CreateFunctionalityStateParser()
    {
      IFunctionalityStateParser functionalityStateParser = new FunctionalityStateParser();
      return functionalityStateParser;
    }
    /// <summary>
    /// Creates a parser for polarities.
    /// </summary>
    /// <returns>A concrete parser for polarities.</returns>
    protected virtual IPolarityParser CreatePolarityParser()
    {
      IPolarityParser polarityParser = new PolarityParser();
      return polarityParser;
    }
    /// <summary>
    /// Creates a parser for states.
    /// </summary>
    /// <returns>A concrete parser for states.</returns>
    protected virtual IStateParser CreateStateParser()
    {
      IStateParser stateParser = new StateParser();
      return stateParser;
    }
    #endregion Methods
  }
}
