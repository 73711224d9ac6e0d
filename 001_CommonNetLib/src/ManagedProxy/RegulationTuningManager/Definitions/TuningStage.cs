/*
 * Undefined is -1. Auto is 0 and the default, then Identification, Design and Verification are 1
 * to 3.
 */
namespace CommonNetLib.ManagedProxy.RegulationTuningManager.Definitions
{
    public enum TuningStage
    {
        Undefined = -1,
        Auto,
        Identification,
        Design,
        Verification,
    }
}
