/*
 * Fills the caller's list with the failure proxies belonging to one failure set.
 */
using System.Collections.Generic;

namespace CommonNetLib.ManagedProxy.DiagnosticsManager.Failure.Interfaces
{
    public interface IDiagnosticsFailureSetProxyCallback
    {
        bool GetFailures(List<DiagnosticsFailureProxy> failures);
    }
}
