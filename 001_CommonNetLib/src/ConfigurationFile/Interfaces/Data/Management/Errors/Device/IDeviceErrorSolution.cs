/*
 * Ties a uniquely identified error solution to one IWizard and a list of IDataElementReference
 * links to enumeration entries.
 */
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;
using System.Collections.Generic;

namespace CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Errors.Device
{
    public interface IDeviceErrorSolution
    {
        string UniqueId { get; }
        IWizard Wizard { get; }
        List<IDataElementReference> EnumerationEntryReferences { get; }
    }
}
