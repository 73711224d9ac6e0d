/*
 * Declares the two text values a system unit proxy reads from its callback: name and qualifier.
 */
using CommonNetLib.InteropFramework.Interfaces;

namespace CommonNetLib.ManagedProxy.DiagnosticsManager.SystemConfiguration.Interfaces
{
    public interface IDiagnosticsSystemUnitProxyCallback : IInteropCallback
    {
        string GetName();
        string GetQualifier();
    }
}
