/*
 * SingleTrigger, not Undefined at -1, is 0 and so the default.
 */
namespace CommonNetLib.ManagedProxy.DataRecorderManager.Definitions
{
    public enum DataRecorderAcquisitionMode
    {
        Undefined     = -1,
        SingleTrigger = 0,
        Continuous    = 1,
        ForceTrigger  = 2,
    }
}
