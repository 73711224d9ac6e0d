/*
 * Undefined is -1. Electrical is 0 and so the default, and the values count up to Sensorless at 5.
 */
namespace CommonNetLib.ManagedProxy.RegulationTuningManager.Definitions
{
    public enum TuningSystemTypes
    {
        Undefined = -1,
        Electrical,
        SingleLoopMechanical,
        DualLoopMechanical,
        InnerLoopMechanical,
        OuterLoopMechanical,
        Sensorless
    }
}
