/*
 * Reads a device's CAN-related capability settings from the direct children of one XML node into
 * an immutable EdsDeviceInfo. Parse keeps one local per setting and compares each child's name
 * with fourteen element constants. On a match, the inherited ReadNodeContent writes that child's
 * content into the local through its ref argument. After the loop, the constructor receives every
 * local in a fixed order.
 */
using System.Xml;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.CanOpen;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;
using CommonNetLib.ConfigurationFile.XddFile.Data.Management.CanOpen;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Common;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.CanOpen;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Management.CanOpen
{
  /// <summary>
  /// Class for parsing the eds device info in the XDD format.
  /// </summary>
  public class EdsDeviceInfoParser : XmlParser, IEdsDeviceInfoParser
  {
    #region Methods (1)

    // Public Methods (1) 

    /// <summary>
    /// Parses the defined node and returns the eds device info.
    /// </summary>
    /// <param name="edsDeviceInfoNode">The parent node of the eds device info.</param>
    /// <returns>The read eds device info.</returns>
    public IEdsDeviceInfo Parse(XmlNode edsDeviceInfoNode)
    {
      // All fourteen locals start at false or zero. A setting whose element is missing from the
      // node keeps that default in the result instead of causing an error.
      bool baudrate10 = false;
      bool baudrate20 = false;
      bool baudrate50 = false;
      bool baudrate125 = false;
      bool baudrate250 = false;
      bool baudrate500 = false;
      bool baudrate800 = false;
      bool baudrate1000 = false;
      bool simpleBootUpMaster = false;
      bool simpleBootUpSlave = false;
      // Granularity is the only integer setting and is passed to ReadNodeContent as a ref int. The
      // other thirteen settings are passed as ref bool.
      int granularity = 0;
      bool dynamicChannelsSupported = false;
      bool groupMessaging = false;
      bool lssSupported = false;
      // Only direct children are visited. A child whose name equals none of the constants is
      // skipped without error, and the names are compared with exact, case-sensitive string
      // equality.
      foreach (XmlNode node in edsDeviceInfoNode)
      {
        if (node.Name == XmlConstants.ElementBaudrate10)
        {
          // The same pattern repeats in every branch: the matched node and its element name go to
          // ReadNodeContent, which reads into this branch's own local. A repeated element is read
          // again into the same local.
          ReadNodeContent(
            node,
            XmlConstants.ElementBaudrate10,
            ref baudrate10);
        }
        else if (node.Name == XmlConstants.ElementBaudrate20)
        {
          ReadNodeContent(
            node,
            XmlConstants.ElementBaudrate20,
            ref baudrate20);
        }
        else if (node.Name == XmlConstants.ElementBaudrate50)
        {
          ReadNodeContent(
            node,
            XmlConstants.ElementBaudrate50,
            ref baudrate50);
        }
        else if (node.Name == XmlConstants.ElementBaudrate125)
        {
          ReadNodeContent(
            node,
            XmlConstants.ElementBaudrate125,
            ref baudrate125);
        }
        else if (node.Name == XmlConstants.ElementBaudrate250)
        {
          ReadNodeContent(
            node,
            XmlConstants.ElementBaudrate250,
            ref baudrate250);
        }
        else if (node.Name == XmlConstants.ElementBaudrate500)
        {
          ReadNodeContent(
            node,
            XmlConstants.ElementBaudrate500,
            ref baudrate500);
        }
        else if (node.Name == XmlConstants.ElementBaudrate800)
        {
          ReadNodeContent(
            node,
            XmlConstants.ElementBaudrate800,
            ref baudrate800);
        }
        else if (node.Name == XmlConstants.ElementBaudrate1000)
        {
          ReadNodeContent(
            node,
            XmlConstants.ElementBaudrate1000,
            ref baudrate1000);
        }
        else if (node.Name == XmlConstants.ElementSimpleBootUpMaster)
        {
          ReadNodeContent(
            node,
            XmlConstants.ElementSimpleBootUpMaster,
            ref simpleBootUpMaster);
        }
        else if (node.Name == XmlConstants.ElementSimpleBootUpSlave)
        {
          ReadNodeContent(
            node,
            XmlConstants.ElementSimpleBootUpSlave,
            ref simpleBootUpSlave);
        }
        else if (node.Name == XmlConstants.ElementGranularity)
        {
          // Granularity is the one branch that reads into an int rather than a flag.
          ReadNodeContent(
            node,
            XmlConstants.ElementGranularity,
            ref granularity);
        }
        else if (node.Name == XmlConstants.ElementDynamicChannelsSupported)
        {
          ReadNodeContent(
            node,
            XmlConstants.ElementDynamicChannelsSupported,
            ref dynamicChannelsSupported);
        }
        else if (node.Name == XmlConstants.ElementGroupMessaging)
        {
          ReadNodeContent(
            node,
            XmlConstants.ElementGroupMessaging,
            ref groupMessaging);
        }
        else if (node.Name == XmlConstants.ElementLssSupported)
        {
          ReadNodeContent(
            node,
            XmlConstants.ElementLssSupported,
            ref lssSupported);
        }
      }
      // The argument order must match EdsDeviceInfo's constructor. Thirteen of the arguments are
      // bools, so swapping two of them would still compile but would store each value under the
      // other's setting.
      EdsDeviceInfo edsDeviceInfo = new EdsDeviceInfo(
        baudrate10,
        baudrate20,
        baudrate50,
        baudrate125,
        baudrate250,
        baudrate500,
        baudrate800,
        baudrate1000,
        simpleBootUpMaster,
        simpleBootUpSlave,
        granularity,
        dynamicChannelsSupported,
        groupMessaging,
        lssSupported);
      return edsDeviceInfo;
    }
    #endregion Methods
  }
}
