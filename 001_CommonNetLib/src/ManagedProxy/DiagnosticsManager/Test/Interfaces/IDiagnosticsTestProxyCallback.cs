/*
 * Declares the reads a test proxy forwards: the name, the state as an int code, and the child
 * tests added to a caller-supplied list.
 */
using System.Collections.Generic;
using CommonNetLib.InteropFramework.Interfaces;

namespace CommonNetLib.ManagedProxy.DiagnosticsManager.Test.Interfaces
{
    public interface IDiagnosticsTestProxyCallback : IInteropCallback
    {
        string GetName();
        int GetState();
        bool GetTests(List<DiagnosticsTestProxy> tests);
    }
}
