/*
 * Describes a device error history by unique id and two IIdReference links, NumberOfErrors and
 * FirstError, all read-only.
 */
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;

namespace CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Errors.Device
{
    public interface IDeviceErrorHistory
    {
        string UniqueId { get; }
        IIdReference NumberOfErrors { get; }
        IIdReference FirstError { get; }
    }
}
