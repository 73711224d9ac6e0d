/*
 * Supplies a system unit's name and qualifier as strings.
 */
using System;

namespace CommonNetLib.ManagedProxy.DiagnosticsManager.SystemConfiguration.Interfaces
{
    public interface IDiagnosticsSystemUnitProxyCallback
    {
        String GetName();
        String GetQualifier();
    }
}
