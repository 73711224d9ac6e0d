/*
 * Reads the four version numbers of one firmware from the Version section of an INI-style summary
 * into a FirmwareInfo. The stream constructor hands the stream to the base class's Init, and
 * GetFirmwareInfo then reads the SoftwareVersion, HardwareVersion, ApplicationNumber and
 * ApplicationVersion keys as ushort values, in that order.
 */
namespace CommonNetLib.Common.Files.Firmware.Files
{
  using System.IO;
  using CommonNetLib.Common.Files.Firmware.Infos;
  using CommonNetLib.Common.Files.Ini;

  public class SummaryFile : IniFile
  {
    public SummaryFile()
    {
    }

    public SummaryFile(Stream stream)
    {
      Init(stream);
    }

    public bool GetFirmwareInfo(ref FirmwareInfo firmwareInfo)
    {
      // Stops at the first key that is missing or not a ushort, because && short-circuits; values
      // read before that point are already written into firmwareInfo.
      return InitSoftwareVersion(ref firmwareInfo) && InitHardwareVersion(ref firmwareInfo) &&
             InitApplicationNumber(ref firmwareInfo) && InitApplicationVersion(ref firmwareInfo);
    }

    private bool InitSoftwareVersion(ref FirmwareInfo firmwareInfo)
    {
      var result = false;

      // FirmwareInfo's getter creates the version object when it is null, so this check does not
      // fail for a FirmwareInfo.
      if (firmwareInfo.FirmwareVersion != null && this.GetValue("Version", "SoftwareVersion", out ushort value))
      {
        firmwareInfo.FirmwareVersion.SoftwareVersion = value;
        result = true;
      }

      return result;
    }

    private bool InitHardwareVersion(ref FirmwareInfo firmwareInfo)
    {
      var result = false;

      if (firmwareInfo.FirmwareVersion != null && this.GetValue("Version", "HardwareVersion", out ushort value))
      {
        firmwareInfo.FirmwareVersion.HardwareVersion = value;
        result = true;
      }

      return result;
    }

    private bool InitApplicationNumber(ref FirmwareInfo firmwareInfo)
    {
      var result = false;

      if (firmwareInfo.FirmwareVersion != null && this.GetValue("Version", "ApplicationNumber", out ushort value))
      {
        firmwareInfo.FirmwareVersion.ApplicationNumber = value;
        result = true;
      }

      return result;
    }

    private bool InitApplicationVersion(ref FirmwareInfo firmwareInfo)
    {
      var result = false;

      if (firmwareInfo.FirmwareVersion != null && this.GetValue("Version", "ApplicationVersion", out ushort value))
      {
        firmwareInfo.FirmwareVersion.ApplicationVersion = value;
        result = true;
      }

      return result;
    }
  }
}
