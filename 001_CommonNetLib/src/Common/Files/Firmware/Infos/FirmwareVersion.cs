/*
 * Holds the four ushort version numbers that a summary supplies for one firmware.
 */
namespace CommonNetLib.Common.Files.Firmware.Infos
{
  using CommonNetLib.Common.Files.Interfaces;

  public class FirmwareVersion : IFirmwareVersion
  {
    public ushort SoftwareVersion { get; set; }
    public ushort HardwareVersion { get; set; }
    public ushort ApplicationNumber { get; set; }
    public ushort ApplicationVersion { get; set; }
  }
}
