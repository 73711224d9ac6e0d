/*
 * Four 16-bit numbers giving software, hardware and application versions of firmware.
 */
namespace CommonNetLib.Common.Files.Interfaces
{
  public interface IFirmwareVersion
  {
    ushort SoftwareVersion { get; set; }
    ushort HardwareVersion { get; set; }
    ushort ApplicationNumber { get; set; }
    ushort ApplicationVersion { get; set; }
  }
}
