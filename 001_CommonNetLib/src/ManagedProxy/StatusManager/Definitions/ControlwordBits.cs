/*
 * Two control word bit masks that can be combined with bitwise OR.
 */
namespace CommonNetLib.ManagedProxy.StatusManager.Definitions
{
    public enum ControlwordBits
    {
        Relative = 0x0040,
        ChangeSetImmediately = 0x0020,
    }
}
