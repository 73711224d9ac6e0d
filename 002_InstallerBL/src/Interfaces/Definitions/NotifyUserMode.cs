/*
 * Modes for notifying the user; Block, being zero, is the default value.
 */
namespace InstallerBL.Interfaces.Definitions
{
    public enum NotifyUserMode
    {
        Block,

        FireAndForget,

        Timeout,
    }
}
