/*
 * Groups a device's identity, manager, hardware and application-process data into one object.
 * Unlike the other data classes here, its four properties have public setters, so it can be
 * created empty and filled in part by part.
 */
using CommonNetLib.ConfigurationFile.Interfaces.Data;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Hardware;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Identity;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters;

namespace CommonNetLib.ConfigurationFile.XddFile.Data
{
    public class DeviceProfile : IDeviceProfile
    {
        public IDeviceIdentity DeviceIdentity { get; set; }
        public IDeviceManager DeviceManager { get; set; }
        public IDeviceHardware DeviceHardware { get; set; }
        public IApplicationProcess ApplicationProcess { get; set; }
    }
}
