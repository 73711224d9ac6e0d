/*
 * Wraps a single WizardType value so that a wizard can be passed as IWizard. The constructor sets
 * the value, and it never changes afterwards.
 */
using System;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Errors.Device;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;

namespace CommonNetLib.ConfigurationFile.XddFile.Data.Management.Errors.Device
{
    public class Wizard : IWizard
    {
        public Wizard(WizardType type)
        {
            Type = type;
        }

        public WizardType Type { get; }
    }
}
