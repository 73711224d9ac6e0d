/*
 * Declares what a set proxy reads from its callback: the name, the state as a raw int code, and
 * the units written into a caller-supplied list.
 */
using System.Collections.Generic;
using CommonNetLib.InteropFramework.Interfaces;
using CommonNetLib.ManagedProxy.DiagnosticsManager.Test;

namespace CommonNetLib.ManagedProxy.DiagnosticsManager.Set.Interfaces
{
    public interface IDiagnosticsSetProxyCallback : IInteropCallback
    {
        string GetName();
        int GetState();
        bool GetUnits(List<DiagnosticsTestProxy> units);
    }
}
