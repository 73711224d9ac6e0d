/*
 * Undefined is -1. Starting is 0 and so the default, and the values run through Error at 4.
 */
namespace CommonNetLib.ManagedProxy.RegulationTuningManager.Definitions
{
    public enum SystemIdentificationState
    {
        Undefined = -1,
        Starting,
        Started,
        Stopped,
        Finished,
        Error,
    }
}
