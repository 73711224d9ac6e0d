/*
 * Severity of a history message; Info is zero, the default value.
 */
namespace CommonNetLib.ManagedProxy.StatusManager.Definitions
{
    public enum HistoryMessageType
    {
        Info,
        Warning,
        Error
    }
}
