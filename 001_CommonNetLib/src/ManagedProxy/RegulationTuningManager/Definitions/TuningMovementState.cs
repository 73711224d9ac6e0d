/*
 * Undefined is -1. Stopped is 0 and the default, WillMove is 1 and Moving is 2.
 */
namespace CommonNetLib.ManagedProxy.RegulationTuningManager.Definitions
{
    public enum TuningMovementState
    {
        Undefined = -1,
        Stopped,
        WillMove,
        Moving,
    }
}
