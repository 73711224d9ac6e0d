/*
 * Controller is 0 and so the default, and the members count up to BackEmfObserver at 7.
 */
namespace CommonNetLib.ManagedProxy.RegulationTuningManager.Definitions
{
    public enum TuningControllerDesignTypes
    {
        Controller = 0,
        LowPass,
        Observer,
        InnerLoopVelocity,
        InnerLoopObserver,
        OuterLoopPosition,
        OuterLoopFilter,
        BackEmfObserver
    }
}
