/*
 * CanOpen section of the device manager; it holds one EdsDevice.
 */
namespace CommonNetLib.ConfigurationFile.Interfaces.Data.Management.CanOpen
{
    public interface ICanOpenInformation
    {
        IEdsDevice EdsDevice { get; }
    }
}
