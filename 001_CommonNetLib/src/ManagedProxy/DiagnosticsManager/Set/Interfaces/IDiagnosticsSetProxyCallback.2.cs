/*
 * Gives a diagnostics set its name, an Int32 state, and a caller-owned list to fill with its test
 * proxies.
 */
using System;
using System.Collections.Generic;

namespace CommonNetLib.ManagedProxy.DiagnosticsManager.Set.Interfaces
{
    public interface IDiagnosticsSetProxyCallback
    {
        String GetName();

        Int32 GetState();
        bool GetUnits(List<CommonNetLib.ManagedProxy.DiagnosticsManager.Test.DiagnosticsTestProxy> units);
    }
}
