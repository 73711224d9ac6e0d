/*
 * Bundles a device's diagnosis histories with its error solutions, the latter typed from the
 * device errors namespace. Both lists are kept as the caller's own list objects, so later edits to
 * them show through these properties.
 */
using System.Collections.Generic;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Diagnosis;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Errors.Device;

namespace CommonNetLib.ConfigurationFile.XddFile.Data.Management.Diagnosis
{
    public class DeviceDiagnosis : IDeviceDiagnosis
    {
        public DeviceDiagnosis(List<IDeviceDiagnosisHistory> deviceDiagnosisHistories,
            List<IDeviceErrorSolution> deviceErrorSolutions)
        {
            DeviceDiagnosisHistories = deviceDiagnosisHistories;
            DeviceErrorSolutions = deviceErrorSolutions;
        }

        public List<IDeviceDiagnosisHistory> DeviceDiagnosisHistories { get; }

        public List<IDeviceErrorSolution> DeviceErrorSolutions { get; }
    }
}
