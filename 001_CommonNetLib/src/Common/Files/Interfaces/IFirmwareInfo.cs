/*
 * Pairs a firmware version with the path of its file.
 */
namespace CommonNetLib.Common.Files.Interfaces
{
  public interface IFirmwareInfo
  {
    IFirmwareVersion FirmwareVersion { get; set; }
    string FilePathName { get; set; }
  }
}
