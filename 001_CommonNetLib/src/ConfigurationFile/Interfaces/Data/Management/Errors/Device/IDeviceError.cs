/*
 * Read-only shape of one device error: a uint Bit value with its labels and a list of wizards,
 * where each wizard exposes only a WizardType.
 */
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;
using System.Collections.Generic;

namespace CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Errors.Device
{
    public interface IDeviceError
    {
        uint Bit { get; }
        List<ILabel> Labels { get; }
        List<IWizard> Wizards { get; }
    }

    public interface IWizard
    {
        WizardType Type { get; }
    }
}
