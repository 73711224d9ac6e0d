/*
 * Describes one device error bitfield by a unique id, an error register reference, a warning mask
 * reference and a list of DeviceError entries. The register and mask are IIdReference links to
 * other elements rather than numeric values, and all four are fixed at construction.
 */
using System.Collections.Generic;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Errors.Device;

namespace CommonNetLib.ConfigurationFile.XddFile.Data.Management.Errors.Device
{
    public class DeviceErrorBitfield : IDeviceErrorBitfield
    {
        public DeviceErrorBitfield(string uniqueId, IIdReference errorRegister, IIdReference warningMask,
            List<IDeviceError> deviceErrors)
        {
            UniqueId = uniqueId;
            ErrorRegister = errorRegister;
            WarningMask = warningMask;
            DeviceErrors = deviceErrors;
        }

        public string UniqueId { get; }

        public IIdReference ErrorRegister { get; }

        public IIdReference WarningMask { get; }

        public List<IDeviceError> DeviceErrors { get; }
    }
}
