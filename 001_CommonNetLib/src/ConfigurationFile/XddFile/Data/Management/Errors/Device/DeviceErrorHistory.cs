/*
 * Locates a device's error history through a unique id and two id references, one named for the
 * error count and one for the first error. The constructor sets all three once.
 */
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Errors.Device;

namespace CommonNetLib.ConfigurationFile.XddFile.Data.Management.Errors.Device
{
    public class DeviceErrorHistory : IDeviceErrorHistory
    {
        public DeviceErrorHistory(string uniqueId, IIdReference numberOfErrors, IIdReference firstError)
        {
            UniqueId = uniqueId;
            NumberOfErrors = numberOfErrors;
            FirstError = firstError;
        }

        public string UniqueId { get; }

        public IIdReference NumberOfErrors { get; }

        public IIdReference FirstError { get; }
    }
}
