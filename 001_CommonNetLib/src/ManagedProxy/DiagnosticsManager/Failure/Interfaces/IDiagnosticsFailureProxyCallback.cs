/*
 * Declares the calls a failure proxy makes to read one failure's texts and its selection flag.
 */
using CommonNetLib.InteropFramework.Interfaces;

namespace CommonNetLib.ManagedProxy.DiagnosticsManager.Failure.Interfaces
{
    public interface IDiagnosticsFailureProxyCallback : IInteropCallback
    {
        string GetReasonText();
        string GetReactionCommonText();
        string GetReactionText();
        bool IsSelected();
    }
}
