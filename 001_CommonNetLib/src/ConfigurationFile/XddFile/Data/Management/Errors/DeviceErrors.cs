/*
 * Collects the three lists that together make up a device's error data: histories, solutions and
 * bitfields. Each list is stored as given, without copying, and a null argument stays null rather
 * than becoming empty. The three parameter types differ, so a swapped argument fails to compile.
 */
using System.Collections.Generic;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Errors;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Errors.Device;

namespace CommonNetLib.ConfigurationFile.XddFile.Data.Management.Errors
{
    public class DeviceErrors : IDeviceErrors
    {
        public DeviceErrors(List<IDeviceErrorHistory> errorHistories, List<IDeviceErrorSolution> errorSolutions,
            List<IDeviceErrorBitfield> errorBitFields)
        {
            ErrorHistories = errorHistories;
            ErrorSolutions = errorSolutions;
            ErrorBitFields = errorBitFields;
        }

        public List<IDeviceErrorHistory> ErrorHistories { get; }

        public List<IDeviceErrorSolution> ErrorSolutions { get; }

        public List<IDeviceErrorBitfield> ErrorBitFields { get; }
    }
}
