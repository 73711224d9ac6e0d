/*
 * Holds one firmware's version numbers and the path it came from. Both getters replace null with a
 * new FirmwareVersion or an empty string, so readers never get null.
 */
namespace CommonNetLib.Common.Files.Firmware.Infos
{
  using CommonNetLib.Common.Files.Interfaces;

  public class FirmwareInfo : IFirmwareInfo
  {
    private IFirmwareVersion _firmwareVersion;
    private string _filePathName;

    public IFirmwareVersion FirmwareVersion
    {
      get => _firmwareVersion ?? (_firmwareVersion = new FirmwareVersion());
      set => _firmwareVersion = value;
    }

    public string FilePathName
    {
      get => _filePathName ?? (_filePathName = string.Empty);
      set => _filePathName = value;
    }
  }
}
