/*
 * Holds the CANopen EDS device description for a configuration. Its single reference is set once
 * in the constructor and is never replaced.
 */
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.CanOpen;

namespace CommonNetLib.ConfigurationFile.XddFile.Data.Management.CanOpen
{
    public class CanOpenInformation : ICanOpenInformation
    {
        public CanOpenInformation(IEdsDevice edsDevice)
        {
            EdsDevice = edsDevice;
        }

        public IEdsDevice EdsDevice { get; }
    }
}
