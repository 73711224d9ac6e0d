/*
 * Unlimited, not Undefined, is 0 and so is the enum's default value.
 */
namespace CommonNetLib.ManagedProxy.DataRecorderManager.Definitions
{
    public enum ChannelParameterSelectionMode
    {
        Undefined = -1,
        Unlimited = 0,
        Filter    = 1
    }
}
