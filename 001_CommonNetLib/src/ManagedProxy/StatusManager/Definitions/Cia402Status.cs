/*
 * Four coarse drive states; Unknown is zero, the default value.
 */
namespace CommonNetLib.ManagedProxy.StatusManager.Definitions
{
    public enum Cia402Status
    {
        Unknown,
        Disabled,
        Enabled,
        Fault
    }
}
