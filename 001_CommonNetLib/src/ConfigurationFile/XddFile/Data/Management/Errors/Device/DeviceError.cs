/*
 * Ties one device error bit to its labels and wizards. Bit is unsigned, so it cannot be negative,
 * and the constructor checks no upper limit; both lists are stored as passed.
 */
using System.Collections.Generic;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Errors.Device;

namespace CommonNetLib.ConfigurationFile.XddFile.Data.Management.Errors.Device
{
    public class DeviceError : IDeviceError
    {
        public DeviceError(uint bit, List<ILabel> labels, List<IWizard> wizards)
        {
            Bit = bit;
            Labels = labels;
            Wizards = wizards;
        }

        public uint Bit { get; }

        public List<ILabel> Labels { get; }

        public List<IWizard> Wizards { get; }
    }
}
