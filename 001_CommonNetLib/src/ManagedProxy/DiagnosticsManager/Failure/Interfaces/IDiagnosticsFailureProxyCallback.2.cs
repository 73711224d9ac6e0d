/*
 * Supplies a failure's reason, common reaction and reaction texts, and whether it is selected.
 */
using System;

namespace CommonNetLib.ManagedProxy.DiagnosticsManager.Failure.Interfaces
{
    public interface IDiagnosticsFailureProxyCallback
    {
        String GetReasonText();
        String GetReactionCommonText();
        String GetReactionText();

        bool IsSelected();
    }
}
