using System.IO;
using CommonNetLib.ConfigurationFile.Interfaces.Data;

namespace CommonNetLib.ConfigurationFile.Interfaces
{
    /// <summary>
    /// A device description read into a device profile.
    /// </summary>
    public interface IDeviceDescriptionSource
    {
        IDeviceProfile DeviceProfile { get; }
        bool Load(string path);
        bool Load(Stream stream);
    }
}
