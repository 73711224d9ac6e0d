/*
 * Returns the single motor unit through ref and fills a caller-owned list with the sensor units.
 */
using System.Collections.Generic;

namespace CommonNetLib.ManagedProxy.DiagnosticsManager.SystemConfiguration.Interfaces
{
    public interface IDiagnosticsSystemConfigurationProxyCallback
    {
        bool GetMotorUnit(ref DiagnosticsSystemUnitProxy motorUnit);

        bool GetSensorUnits(List<DiagnosticsSystemUnitProxy> sensorUnits);
    }
}
