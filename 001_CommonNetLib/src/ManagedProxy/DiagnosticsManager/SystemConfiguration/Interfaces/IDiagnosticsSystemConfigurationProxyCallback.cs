/*
 * Declares the reads a configuration proxy forwards: the motor unit passed by ref so the callback
 * can fill or replace it, and the sensor units written into a list.
 */
using System.Collections.Generic;
using CommonNetLib.InteropFramework.Interfaces;

namespace CommonNetLib.ManagedProxy.DiagnosticsManager.SystemConfiguration.Interfaces
{
    public interface IDiagnosticsSystemConfigurationProxyCallback : IInteropCallback
    {
        bool GetMotorUnit(ref DiagnosticsSystemUnitProxy motorUnit);
        bool GetSensorUnits(List<DiagnosticsSystemUnitProxy> sensorUnits);
    }
}
