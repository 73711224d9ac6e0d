/*
 * Undefined is 0 and so the default. Current is 1, and the members count up to BackEmfObserver at
 * 7.
 */
namespace CommonNetLib.ManagedProxy.RegulationTuningManager.Definitions
{
    public enum TuningControllerTypes
    {
        Undefined = 0,
        Current,
        Position,
        VelocityWithLowPassFilter,
        VelocityWithObserver,
        InnerLoopVelocityWithObserver,
        OuterLoopPosition,
        BackEmfObserver,
    }
}
