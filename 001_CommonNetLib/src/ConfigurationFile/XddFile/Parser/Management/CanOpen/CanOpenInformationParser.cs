using System.Xml;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.CanOpen;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;
using CommonNetLib.ConfigurationFile.XddFile.Data.Management.CanOpen;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Common;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.CanOpen;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Management.CanOpen
{
  /// <summary>
  /// Class for parsing the can open information in the XDD format.
  /// </summary>
  public class CanOpenInformationParser : ICanOpenInformationParser
  {
    #region Methods (3)

    // Public Methods (1) 

    /// <summary>
    /// Parses the defined node and returns the can open information.
    /// </summary>
    /// <param name="canOpenInformationNode">
    /// The parent node of the can open information.
    /// </param>
    /// <returns>The read can open information.</returns>
    public ICanOpenInformation Parse(XmlNode canOpenInformationNode)
    {
      // Stays null when there is no device child, and the information object is still created,
      // holding null.
      IEdsDevice edsDevice = null;
      foreach (XmlNode node in canOpenInformationNode)
      {
        // If several device elements occur, only the last one parsed is kept.
        if (node.Name == XmlConstants.ElementEdsDevice)
        {
          edsDevice = ParseEdsDevice(node);
        }
      }
      CanOpenInformation canOpenInformation = new CanOpenInformation(edsDevice);
      return canOpenInformation;
    }

    // Private Methods (1) 

    /// <summary>
    /// Parses the eds device.
    /// </summary>
    /// <param name="edsDeviceNode">The parent node of the eds device.</param>
    /// <returns>The read eds device.</returns>
    private IEdsDevice ParseEdsDevice(XmlNode edsDeviceNode)
    {
      // A new parser is created per call through the overridable factory.
      IEdsDeviceParser edsDeviceParser = CreateEdsDeviceParser();
      IEdsDevice edsDevice = edsDeviceParser.Parse(edsDeviceNode);
      return edsDevice;
    }

    // Protected Methods (1) 

    /// <summary>
    /// Creates a parser for eds devices.
    /// </summary>
    /// <returns>A concrete parser for eds devices.</returns>
    protected virtual IEdsDeviceParser CreateEdsDeviceParser()
    {
      // This is the default parser; override it to substitute another.
      IEdsDeviceParser edsDeviceParser = new EdsDeviceParser();
      return edsDeviceParser;
    }
    #endregion Methods
  }
}
