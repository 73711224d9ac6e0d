/*
 * How a function is presented to the user; Unknown is zero.
 */
namespace CommonNetLib.ManagedProxy.UserLevelManager.Definitions
{
    public enum UserAccessLevel
    {
        Unknown,
        Hide,
        Enabled,
        Disabled
    }
}
