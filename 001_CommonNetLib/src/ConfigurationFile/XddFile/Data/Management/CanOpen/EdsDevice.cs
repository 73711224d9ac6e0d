/*
 * Groups an EDS device's unique id with two sub-objects: its device info flags and its dummy usage
 * flags. The constructor assigns each of them once, and they are read through get-only properties.
 */
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.CanOpen;

namespace CommonNetLib.ConfigurationFile.XddFile.Data.Management.CanOpen
{
    public class EdsDevice : IEdsDevice
    {
        public EdsDevice(string uniqueId, IEdsDeviceInfo edsDeviceInfo, IEdsDummyUsage edsDummyUsage)
        {
            UniqueId = uniqueId;
            EdsDeviceInfo = edsDeviceInfo;
            EdsDummyUsage = edsDummyUsage;
        }

        public string UniqueId { get; }

        public IEdsDeviceInfo EdsDeviceInfo { get; }

        public IEdsDummyUsage EdsDummyUsage { get; }
    }
}
