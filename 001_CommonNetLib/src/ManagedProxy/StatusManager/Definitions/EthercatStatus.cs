/*
 * Six EtherCAT states, with Unknown as the zero default value.
 */
namespace CommonNetLib.ManagedProxy.StatusManager.Definitions
{
    public enum EthercatStatus
    {
        Unknown,
        Init,
        PreOperational,
        Bootstrap,
        SafeOperational,
        Operational
    }
}
