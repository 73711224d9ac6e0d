/*
 * Per-command callback that returns an analyzer command's name, error code, error description and
 * layer through ref parameters.
 */
namespace CommonNetLib.ManagedProxy.CommandAnalyzerManager.Data.Interfaces
{
    public interface IAnalyzerCommandProxyCallback
    {
        bool GetName(ref string name);
        bool GetErrorCode(ref uint p_ErrorCode);
        bool GetErrorDescription(ref string errorDescription);
        bool GetLayer(ref AnalyzerLayer layer);
    }
}
