/*
 * Declares the single call that fills a caller-supplied list with failure proxies.
 */
using System.Collections.Generic;
using CommonNetLib.InteropFramework.Interfaces;

namespace CommonNetLib.ManagedProxy.DiagnosticsManager.Failure.Interfaces
{
    public interface IDiagnosticsFailureSetProxyCallback : IInteropCallback
    {
        bool GetFailures(List<DiagnosticsFailureProxy> failures);
    }
}
