/*
 * Root of a device description as IDeviceDescriptionSource exposes it: identity, device manager,
 * hardware and application process sections, each behind its own interface.
 */
using CommonNetLib.ConfigurationFile.Interfaces.Data.Hardware;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Identity;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters;

namespace CommonNetLib.ConfigurationFile.Interfaces.Data
{
    public interface IDeviceProfile
    {
        IDeviceIdentity DeviceIdentity { get; }
        IDeviceManager DeviceManager { get; }
        IDeviceHardware DeviceHardware { get; }
        IApplicationProcess ApplicationProcess { get; }
    }
}
