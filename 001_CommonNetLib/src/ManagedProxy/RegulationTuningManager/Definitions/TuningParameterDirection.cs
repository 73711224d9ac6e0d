/*
 * Undefiend is -1. Input, InputOutput and Output are set explicitly to 0 through 2.
 */
namespace CommonNetLib.ManagedProxy.RegulationTuningManager.Definitions
{
    public enum TuningParameterDirection
    {
        Undefiend = -1,
        Input = 0,
        InputOutput = 1,
        Output = 2
    }
}
