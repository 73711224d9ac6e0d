/*
 * An EdsDevice with its unique id, device info and dummy usage.
 */
namespace CommonNetLib.ConfigurationFile.Interfaces.Data.Management.CanOpen
{
    public interface IEdsDevice
    {
        string UniqueId { get; }
        IEdsDeviceInfo EdsDeviceInfo { get; }
        IEdsDummyUsage EdsDummyUsage { get; }
    }
}
