/*
 * Gives a diagnostics test its name and Int32 state, and fills a caller-owned list with its nested
 * tests.
 */
using System;
using System.Collections.Generic;

namespace CommonNetLib.ManagedProxy.DiagnosticsManager.Test.Interfaces
{
    public interface IDiagnosticsTestProxyCallback
    {
        String GetName();

        Int32 GetState();
        bool GetTests(List<DiagnosticsTestProxy> tests);
    }
}
