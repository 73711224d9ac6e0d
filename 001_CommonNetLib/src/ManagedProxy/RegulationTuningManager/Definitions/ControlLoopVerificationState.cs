/*
 * Undefined is -1. Starting is 0 and so the default, and the values run through Error at 5.
 */
namespace CommonNetLib.ManagedProxy.RegulationTuningManager.Definitions
{
    public enum ControlLoopVerificationState
    {
        Undefined = -1,
        Starting,
        Started,
        Stopping,
        Stopped,
        Finished,
        Error,
    }
}
