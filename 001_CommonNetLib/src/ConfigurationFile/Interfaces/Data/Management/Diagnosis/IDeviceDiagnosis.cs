/*
 * Diagnosis section of the device manager: diagnosis histories, plus error solutions of the same
 * type that IDeviceErrors lists.
 */
using System.Collections.Generic;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Errors.Device;

namespace CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Diagnosis
{
    public interface IDeviceDiagnosis
    {
        List<IDeviceDiagnosisHistory> DeviceDiagnosisHistories { get; }
        List<IDeviceErrorSolution> DeviceErrorSolutions { get; }
    }
}
