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
  /// Class for parsing the digital input in the XDD format.
  /// </summary>
  public class DigitalInputParser : XmlParser, IDigitalInputParser
  {
    #region Methods (11)

    // Public Methods (1) 

    /// <summary>
    /// Parses the defined node and returns the digital input.
    /// </summary>
    /// <param name="digitalInputNode">The parent node of the digital input.</param>
    /// <returns>The read digital input.</returns>
    public IDigitalInput Parse(XmlNode digitalInputNode)
    {
      // Read from the attributes of the element itself, not from its children, so they are set
      // before any child is examined.
      string uniqueId = ReadNodeUniqueId(digitalInputNode);
      string label = ReadNodeAttributeValue(digitalInputNode, XmlConstants.AttributeId);
      // Labels are the only repeatable child here; every label element is kept, in document order.
      // With none, an empty list is passed on, never null.
      List<ILabel> labels = new List<ILabel>();
      // The single-valued children stay null when their element is absent, and the DigitalInput is
      // built with those nulls.
      IFunctionalitySelection functionalitySelection = null;
      IFunctionalityState functionalityState = null;
      IPolarity polarity = null;
      IState state = null;
      // Only direct children are visited. Names are compared exactly and case-sensitively, and an
      // element with any other name is skipped without error.
      foreach (XmlNode node in digitalInputNode)
      {
        if (node.Name == XmlConstants.ElementLabel)
        {
          ILabel temporaryLabel = ParseLabel(node);
          labels.Add(temporaryLabel);
        }
        else if (node.Name == XmlConstants.ElementFunctionalitySelection)
        {
          // When this element occurs more than once, the last one wins and earlier ones are
          // dropped.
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
      // Always returns a new object, even for an input with no children at all.
      DigitalInput digitalInput = new DigitalInput(
        uniqueId,
        label,
        labels,
        functionalitySelection,
        functionalityState,
        polarity,
        state);
      return digitalInput;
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
      // A new parser is created for each label. Subclasses can change the label format by
      // overriding CreateLabelParser.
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
    /// <summary>
    /// Creates a parser for labels.
    /// </summary>
    /// <returns>A concrete parser for labels.</returns>
    protected virtual ILabelParser CreateLabelParser()
    {
      // This is the default parser. The virtual factory methods let a subclass or test substitute
      // its own parser without changing Parse.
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
