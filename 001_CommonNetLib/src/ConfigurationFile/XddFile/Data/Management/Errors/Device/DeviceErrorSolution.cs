/*
 * Links a unique id to a single wizard and a list of references to enumeration entries. The
 * references are IDataElementReference objects, and the list is kept as the caller's own instance,
 * so it may be null or empty.
 */
using System.Collections.Generic;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Errors.Device;

namespace CommonNetLib.ConfigurationFile.XddFile.Data.Management.Errors.Device
{
    public class DeviceErrorSolution : IDeviceErrorSolution
    {
        public DeviceErrorSolution(string uniqueId, IWizard wizard,
            List<IDataElementReference> enumerationEntryReferences)
        {
            UniqueId = uniqueId;
            Wizard = wizard;
            EnumerationEntryReferences = enumerationEntryReferences;
        }

        public string UniqueId { get; }

        public IWizard Wizard { get; }

        public List<IDataElementReference> EnumerationEntryReferences { get; }
    }
}
