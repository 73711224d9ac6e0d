namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Management.IOs
{
  using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.IOs;
  using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.IOs.IO;
  using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;
  using CommonNetLib.ConfigurationFile.XddFile.Data.Management.IOs;
  using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.IOs;
  using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.IOs.IO;
  using CommonNetLib.ConfigurationFile.XddFile.Parser.Management.IOs.IO;
  using System.Collections.Generic;
  using System.Xml;

  /// <summary>
  /// XMl parser of inputs outputs
  /// </summary>
  public class InputsOutputsParser : XmlParser, IInputsOutputsParser
  {
    #region IInputsOutputsParser Members

    /// <summary>
    /// Parse an XmlNode that contains an inputs outputs node.
    /// </summary>
    /// <param name="inputsOutputsNode">The inputs outputs node</param>
    /// <returns>The inputs outputs</returns>
    public IInputsOutputs Parse(XmlNode inputsOutputsNode)
    {
      // When an attribute is absent its value stays empty, never null.
      string uniqueId, baseUniqueId;
      this.ParseAttributes(inputsOutputsNode, out uniqueId, out baseUniqueId);

      // Every collection starts empty, so the result never holds null lists even when a kind of IO
      // has no elements.
      List<IDigitalInput> digitalInputs = new List<IDigitalInput>();
      List<IDigitalInputOutput> digitalInputOutputs = new List<IDigitalInputOutput>();
      List<IDigitalOutput> digitalOutputs = new List<IDigitalOutput>();
      List<IAnalogInput> analogInputs = new List<IAnalogInput>();
      List<IAnalogOutput> analogOutputs = new List<IAnalogOutput>();

      // Each child element is routed by name into its own list, and document order is kept within
      // each list. Children with unknown names are ignored silently.
      foreach (XmlNode childNode in inputsOutputsNode)
      {
        if (childNode.Name == XmlConstants.ElementDigitalInput)
        {
          IDigitalInput digitalInput = this.ParseDigitalInput(childNode);
          digitalInputs.Add(digitalInput);
        }
        else if (childNode.Name == XmlConstants.ElementDigitalInputOutput)
        {
          IDigitalInputOutput digitalInputOutput = this.ParseDigitalInputOutput(childNode);
          digitalInputOutputs.Add(digitalInputOutput);
        }
        else if (childNode.Name == XmlConstants.ElementDigitalOutput)
        {
          IDigitalOutput digitalOutput = this.ParseDigitalOutput(childNode);
          digitalOutputs.Add(digitalOutput);
        }
        else if (childNode.Name == XmlConstants.ElementAnalogInput)
        {
          IAnalogInput analogInput = this.ParseAnalogInput(childNode);
          analogInputs.Add(analogInput);
        }
        else if (childNode.Name == XmlConstants.ElementAnalogOutput)
        {
          IAnalogOutput analogOutput = this.ParseAnalogOutput(childNode);
          analogOutputs.Add(analogOutput);
        }
      }

      return new InputsOutputs(
        uniqueId,
        baseUniqueId,
        digitalInputs,
        digitalInputOutputs,
        digitalOutputs,
        analogInputs,
        analogOutputs);
    }

    #endregion

    /// <summary>
    /// Parse XMl node attributes
    /// </summary>
    /// <param name="unitNode">XMl unit node</param>
    /// <param name="uniqueId">Out unique id attribute value</param>
    /// <param name="baseUniqueId">Out based on unique id attribute value </param>
    private void ParseAttributes(XmlNode unitNode, out string uniqueId, out string baseUniqueId)
    {
      // The defaults are set first because out parameters must be assigned on every path,
      // including a null node or a node without attributes.
      uniqueId = string.Empty;
      baseUniqueId = string.Empty;

      // This guards against both a null node and a node that is not an element, since
      // XmlNode.Attributes is null for those.
      if (unitNode?.Attributes != null)
      {
        // The values are read only when the attribute actually occurs, so the default empty string
        // is kept otherwise. The lookup goes back to the node through the XmlParser helpers, not
        // to the matched attribute object.
        foreach (XmlAttribute attribute in unitNode.Attributes)
        {
          if (attribute.Name == XmlConstants.AttributeUniqueId)
          {
            uniqueId = this.ReadNodeUniqueId(unitNode);
          }
          else if (attribute.Name == XmlConstants.AttributeBaseUniqueId)
          {
            baseUniqueId = this.ReadNodeAttributeValue(unitNode, XmlConstants.AttributeBaseUniqueId);
          }
        }
      }
    }

    /// <summary>
    /// Parse XMl node of digitalInput
    /// </summary>
    /// <param name="digitalInputNode">XMl node of digital input</param>
    /// <returns>The digital input</returns>
    private IDigitalInput ParseDigitalInput(XmlNode digitalInputNode)
    {
      // A new parser is created for each child element through the overridable factory.
      IDigitalInputParser parser = this.CreateDigitalInputParser();
      return parser.Parse(digitalInputNode);
    }

    /// <summary>
    /// Parse XMl node of digital input output
    /// </summary>
    /// <param name="digitalInputOutputNode">XMl node of digital input output</param>
    /// <returns>The digital input output</returns>
    private IDigitalInputOutput ParseDigitalInputOutput(XmlNode digitalInputOutputNode)
    {
      IDigitalInputOutputParser parser = this.CreateDigitalInputOutputParser();
      return parser.Parse(digitalInputOutputNode);
    }

    /// <summary>
    /// Parse XMl node of digital output
    /// </summary>
    /// <param name="digitalOutputNode">XMl node of digital output</param>
    /// <returns>The digital output</returns>
    private IDigitalOutput ParseDigitalOutput(XmlNode digitalOutputNode)
    {
      IDigitalOutputParser parser = this.CreateDigitalOutputParser();
      return parser.Parse(digitalOutputNode);
    }

    /// <summary>
    /// Parse XMl node of analog output
    /// </summary>
    /// <param name="analogOutputNode">XMl node of analog output</param>
    /// <returns>The analog output</returns>
    private IAnalogOutput ParseAnalogOutput(XmlNode analogOutputNode)
    {
      IAnalogOutputParser parser = this.CreateAnalogOutputParser();
      return parser.Parse(analogOutputNode);
    }

    /// <summary>
    /// Parse XMl node of analog input
    /// </summary>
    /// <param name="analogInputNode">XMl node of analog input</param>
    /// <returns>The analog input</returns>
    private IAnalogInput ParseAnalogInput(XmlNode analogInputNode)
    {
      IAnalogInputParser parser = this.CreateAnalogInputParser();
      return parser.Parse(analogInputNode);
    }

    /// <summary>
    /// Create a new digital input parser
    /// </summary>
    /// <returns>The new digital input parser</returns>
    protected virtual IDigitalInputParser CreateDigitalInputParser()
    {
      // Factory methode
      return new DigitalInputParser();
    }

    /// <summary>
    /// Create a new digital input output parser
    /// </summary>
    /// <returns>The new digital input output parser</returns>
    protected virtual IDigitalInputOutputParser CreateDigitalInputOutputParser()
    {
      // Factory methode
      return new DigitalInputOutputParser();
    }

    /// <summary>
    /// Create a new digital output parser
    /// </summary>
    /// <returns>The new digital output parser</returns>
    protected virtual IDigitalOutputParser CreateDigitalOutputParser()
    {
      // Factory methode
      return new DigitalOutputParser();
    }

    /// <summary>
    /// Create a new analog input parser
    /// </summary>
    /// <returns>The new analog input parser</returns>
    protected virtual IAnalogInputParser CreateAnalogInputParser()
    {
      // Factory methode
      return new AnalogInputParser();
    }

    /// <summary>
    /// Create a new analog output parser
    /// </summary>
    /// <returns>The new analog output parser</returns>
    protected virtual IAnalogOutputParser CreateAnalogOutputParser()
    {
      // Factory methode
      return new AnalogOutputParser();
    }
  }
}
