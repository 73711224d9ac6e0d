/*
 * Groups device errors under a unique id, pairing IIdReference links for an error register and a
 * warning mask with the list of IDeviceError entries.
 */
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;
using System.Collections.Generic;

namespace CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Errors.Device
{
    public interface IDeviceErrorBitfield
    {
        string UniqueId { get; }
        IIdReference ErrorRegister { get; }
        IIdReference WarningMask { get; }
        List<IDeviceError> DeviceErrors { get; }
    }
}
