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
  /// XML parser for digital input output
  /// </summary>
  public class DigitalInputOutputParser : XmlParser, IDigitalInputOutputParser
  {
    /// <summary>
    /// Parse an xml node, which contains a digital input output.
    /// </summary>
    /// <param name="digitalInputOutputNode">XML node of digital input output.</param>
    /// <returns>Digital input output.</returns>
    public IDigitalInputOutput Parse(XmlNode digitalInputOutputNode)
    {
      // The unique ID and the ID are read directly from the node, with no presence check as in the
      // output parsers.
      string uniqueIdRef = this.ReadNodeUniqueId(digitalInputOutputNode);
      string id = this.ReadNodeAttributeValue(digitalInputOutputNode, XmlConstants.AttributeId);

      // Labels collect every Label child in order. Direction, polarity and mask stay null when
      // absent, and keep the last one when repeated.
      List<ILabel> labels = new List<ILabel>();
      IDirection direction = null;
      IPolarity polarity = null;
      IMask mask = null;

      // Unrecognised child nodes are ignored by the name matching.
      foreach (XmlNode childNode in digitalInputOutputNode)
      {
        if (childNode.Name == XmlConstants.ElementLabel)
        {
          ILabel label = this.ParseLabel(childNode);
          labels.Add(label);
        }
        else if (childNode.Name == XmlConstants.ElementDirection)
        {
          direction = this.ParseDirection(childNode);
        }
        else if (childNode.Name == XmlConstants.ElementPolarity)
        {
          polarity = this.ParsePolarity(childNode);
        }
        else if (childNode.Name == XmlConstants.ElementMask)
        {
          mask = this.ParseMask(childNode);
        }
      }

      return new DigitalInputOutput(uniqueIdRef, id, labels, direction, polarity, mask);
    }

    /// <summary>
    /// Parse a label xml node.
    /// </summary>
    /// <param name="labelNode">Label xml node</param>
    /// <returns>Label</returns>
    private ILabel ParseLabel(XmlNode labelNode)
    {
      ILabelParser parser = this.CreateLabelParser();
      return parser.ParseLabel(labelNode);
    }

    /// <summary>
    /// Parse a direction xml node.
    /// </summary>
    /// <param name="directionNode">Direction xml node</param>
    /// <returns>Direction</returns>
    private IDirection ParseDirection(XmlNode directionNode)
    {
      IDirectionParser parser = this.CreateDirectionParser();
      return parser.Parse(directionNode);
    }

    /// <summary>
    /// Parse a polarity xml node.
    /// </summary>
    /// <param name="polarityNode">Polarity xml node</param>
    /// <returns>Polarity</returns>
    private IPolarity ParsePolarity(XmlNode polarityNode)
    {
      IPolarityParser parser = this.CreatePolarityParser();
      return parser.Parse(polarityNode);
    }

    /// <summary>
    /// Parse a mask xml node.
    /// </summary>
    /// <param name="maskNode">Mask xml node</param>
    /// <returns>Mask</returns>
    private IMask ParseMask(XmlNode maskNode)
    {
      IMaskParser parser = this.CreateMaskParser();
      return parser.Parse(maskNode);
    }

    /// <summary>
    /// These virtual factories exist so that subclasses or tests can substitute label, direction,
    /// polarity and mask parsers.
    /// </summary>
    protected virtual ILabelParser CreateLabelParser()
    {
      // Factory methode
      return new LabelParser();
    }

    protected virtual IDirectionParser CreateDirectionParser()
    {
      // Factory methode
      return new DirectionParser();
    }

    protected virtual IPolarityParser CreatePolarityParser()
    {
      // Factory methode
      return new PolarityParser();
    }

    protected virtual IMaskParser CreateMaskParser()
    {
      // Factory methode
      return new MaskParser();
    }
  }
}
