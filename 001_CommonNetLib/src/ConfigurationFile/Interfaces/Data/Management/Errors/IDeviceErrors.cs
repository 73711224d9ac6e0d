/*
 * Device error section: error histories, error solutions and error bit fields, each kept as its
 * own list.
 */
using System.Collections.Generic;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Errors.Device;

namespace CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Errors
{
    public interface IDeviceErrors
    {
        List<IDeviceErrorHistory> ErrorHistories { get; }
        List<IDeviceErrorSolution> ErrorSolutions { get; }
        List<IDeviceErrorBitfield> ErrorBitFields { get; }
    }
}
