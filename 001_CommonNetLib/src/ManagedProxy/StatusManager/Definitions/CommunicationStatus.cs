/*
 * Communication states from Disconnected to Unknown; Disconnected is zero, the default.
 */
namespace CommonNetLib.ManagedProxy.StatusManager.Definitions
{
    public enum CommunicationStatus
    {
        Disconnected,
        Paused,
        Offline,
        Online,
        Info,
        Warning,
        Error,
        Unknown
    }
}
