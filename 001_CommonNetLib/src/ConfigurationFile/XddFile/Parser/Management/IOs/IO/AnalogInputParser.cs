namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Management.IOs.IO
{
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
  using System.Collections.Generic;
  using System.Xml;

  /// <summary>
  /// XML parser for analog input
  /// </summary>
  public class AnalogInputParser : XmlParser, IAnalogInputParser
  {
    #region IAnalogInputParser Members

    /// <summary>
    /// Parse an xml node, which contains a analog input
    /// </summary>
    /// <param name="analogInputNode">XML node of analog input.</param>
    /// <returns>Analog input.</returns>
    public IAnalogInput Parse(XmlNode analogInputNode)
    {
      // Unlike the output parser, this reads the attributes directly without first checking that
      // they exist. What a missing attribute produces therefore depends on the XmlParser helpers.
      string uniqueIdRef = this.ReadNodeUniqueId(analogInputNode);
      string id = this.ReadNodeAttributeValue(analogInputNode, XmlConstants.AttributeId);

      // Labels accumulate across all Label children. The single-valued elements keep only the last
      // occurrence and stay null when absent.
      List<ILabel> labels = new List<ILabel>();
      IIdReference potentiometerIdRef = null;
      IFunctionalitySelection functionalitySelection = null;
      IFunctionalityStates functionalityStates = null;
      IState state = null;

      // Child elements are matched by name. Anything unrecognised, including comments and
      // whitespace nodes, is skipped.
      foreach (XmlNode childNode in analogInputNode)
      {
        if (childNode.Name == XmlConstants.ElementLabel)
        {
          ILabel label = this.ParseLabel(childNode);
          labels.Add(label);
        }
        else if (childNode.Name == XmlConstants.ElementPotentiometerIdRef)
        {
          // Potentiometer references exist only on analog inputs. The analog output parser has no
          // such branch.
          potentiometerIdRef = this.ParseIdReference(childNode);
        }
        else if (childNode.Name == XmlConstants.ElementFunctionalitySelection)
        {
          functionalitySelection = this.ParseFunctionalitySelection(childNode);
        }
        else if (childNode.Name == XmlConstants.ElementFunctionalityStates)
        {
          functionalityStates = this.ParseFunctionalityStates(childNode);
        }
        else if (childNode.Name == XmlConstants.ElementState)
        {
          state = this.ParseState(childNode);
        }
      }

      return new AnalogInput(
        uniqueIdRef,
        id,
        labels,
        potentiometerIdRef,
        functionalitySelection,
        functionalityStates,
        state);
    }

    #endregion

    /// <summary>
    /// Parse a label xml node
    /// </summary>
    /// <param name="labelNode">Label xml node</param>
    /// <returns>Label</returns>
    private ILabel ParseLabel(XmlNode labelNode)
    {
      ILabelParser parser = this.CreateLabelParser();
      return parser.ParseLabel(labelNode);
    }

    /// <summary>
    /// Parse a reference xml node
    /// </summary>
    /// <param name="referenceNode">Reference xml node</param>
    /// <returns>ID reference</returns>
    private IIdReference ParseIdReference(XmlNode referenceNode)
    {
      // A fresh reference parser is created from the factory on every call.
      IIdReferenceParser parser = this.CreateIdReferenceParser();
      return parser.Parse(referenceNode);
    }

    /// <summary>
    /// Parse a functionality selection xml node
    /// </summary>
    /// <param name="functionalitySelectionNode">Functionality selection xml node</param>
    /// <returns>Functionality selection</returns>
    private IFunctionalitySelection ParseFunctionalitySelection(XmlNode functionalitySelectionNode)
    {
      IFunctionalitySelectionParser parser = this.CreateFunctionalitySelectionParser();
      return parser.Parse(functionalitySelectionNode);
    }

    /// <summary>
    /// Parse a functionality states xml node
    /// </summary>
    /// <param name="functionalityStatesNode">Functionality states xml node</param>
    /// <returns>Functionality states</returns>
    private IFunctionalityStates ParseFunctionalityStates(XmlNode functionalityStatesNode)
    {
      IFunctionalityStatesParser parser = this.CreateFunctionalityStatesParser();
      return parser.Parse(functionalityStatesNode);
    }

    /// <summary>
    /// Parse a state xml node
    /// </summary>
    /// <param name="stateNode">State xml node</param>
    /// <returns>State</returns>
    private IState ParseState(XmlNode stateNode)
    {
      IStateParser parser = this.CreateStateParser();
      return parser.Parse(stateNode);
    }

    /// <summary>
    /// The factory methods below are virtual so that subclasses can substitute the parsers for each
    /// child element.
    /// </summary>
    protected virtual ILabelParser CreateLabelParser()
    {
      // Factory methode
      return new LabelParser();
    }

    protected virtual IIdReferenceParser CreateIdReferenceParser()
    {
      // Factory methode
      return new ReferenceParser();
    }

    protected virtual IFunctionalitySelectionParser CreateFunctionalitySelectionParser()
    {
      // Factory methode
      return new FunctionalitySelectionParser();
    }

    protected virtual IFunctionalityStatesParser CreateFunctionalityStatesParser()
    {
      // Factory methode
      return new FunctionalityStatesParser();
    }

    protected virtual IStateParser CreateStateParser()
    {
      // Factory methode
      return new StateParser();
    }
  }
}
