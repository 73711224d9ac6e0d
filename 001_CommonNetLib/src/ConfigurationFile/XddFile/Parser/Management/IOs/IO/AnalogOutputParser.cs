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
  /// XMl parser for analog output
  /// </summary>
  public class AnalogOutputParser : XmlParser, IAnalogOutputParser
  {
    #region IAnalogOutputParser Members

    /// <summary>
    /// Parse an xml node, which contains a analog output 
    /// </summary>
    /// <param name="analogOutputNode">XML node of a analog output</param>
    /// <returns>Analog output</returns>
    public IAnalogOutput Parse(XmlNode analogOutputNode)
    {
      // The attributes are gathered defensively, so every missing attribute becomes an empty
      // string and never null.
      string uniqueId, id, baseUniqueId;
      this.ParseAttributes(analogOutputNode, out uniqueId, out id, out baseUniqueId);

      // Labels accumulate over all Label children. Selection, states and state keep the last
      // occurrence, or stay null when absent.
      List<ILabel> labels = new List<ILabel>();
      IFunctionalitySelection functionalitySelection = null;
      IFunctionalityStates functionalityStates = null;
      IState state = null;

      // Child names other than the four handled here are ignored, so a PotentiometerIdRef under an
      // analog output is dropped.
      foreach (XmlNode childNode in analogOutputNode)
      {
        if (childNode.Name == XmlConstants.ElementLabel)
        {
          ILabel label = this.ParseLabel(childNode);
          labels.Add(label);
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

      return new AnalogOutput(
        uniqueId,
        id,
        baseUniqueId,
        labels,
        functionalitySelection,
        functionalityStates,
        state);
    }

    #endregion

    /// <summary>
    /// Parse XML node attributes
    /// </summary>
    /// <param name="analogOutputNode">XML analog output node</param>
    /// <param name="uniqueId">Out unique id attribute value</param>
    /// <param name="id">Out id attribute value</param>
    /// <param name="baseUniqueId">Out based on unique id attribute value </param>
    private void ParseAttributes(XmlNode analogOutputNode, out string uniqueId, out string id, out string baseUniqueId)
    {
      // The out parameters are given their defaults before any early exit, which the compiler
      // requires. This also ensures empty strings for a null node.
      uniqueId = string.Empty;
      id = string.Empty;
      baseUniqueId = string.Empty;

      // Null-conditional access makes a null node return the defaults rather than throw.
      if (analogOutputNode?.Attributes != null)
      {
        // Only attributes that are actually present overwrite the defaults. A repeated match
        // re-reads the same value from the node.
        foreach (XmlAttribute attribute in analogOutputNode.Attributes)
        {
          if (attribute.Name == XmlConstants.AttributeUniqueId)
          {
            uniqueId = this.ReadNodeUniqueId(analogOutputNode);
          }
          else if (attribute.Name == XmlConstants.AttributeId)
          {
            id = this.ReadNodeAttributeValue(analogOutputNode, XmlConstants.AttributeId);
          }
          else if (attribute.Name == XmlConstants.AttributeBaseUniqueId)
          {
            baseUniqueId = this.ReadNodeAttributeValue(analogOutputNode, XmlConstants.AttributeBaseUniqueId);
          }
        }
      }
    }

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
    /// These are overridable factories that let a subclass inject alternative child parsers.
    /// </summary>
    protected virtual ILabelParser CreateLabelParser()
    {
      // Factory methode
      return new LabelParser();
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
