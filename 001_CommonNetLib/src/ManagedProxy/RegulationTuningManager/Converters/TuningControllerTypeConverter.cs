/*
 * Maps each TuningControllerTypes member to an integer code, from 1 for Current up to 7 for
 * BackEmfObserver. The mapping uses an explicit switch, so the codes stay fixed whatever numbers
 * the enum members carry.
 */
using CommonNetLib.ManagedProxy.RegulationTuningManager.Definitions;


namespace CommonNetLib.ManagedProxy.RegulationTuningManager.Converters
{
    public class TuningControllerTypeConverter
    {
        public static int ToInt(TuningControllerTypes controllerTypes)
        {
            // No case produces 0, so 0 comes back only for a value outside the seven listed
            // members.
            var type = 0;

            switch (controllerTypes)
            {
                case TuningControllerTypes.Current:
                    type = 1;
                    break;
                case TuningControllerTypes.Position:
                    type = 2;
                    break;
                case TuningControllerTypes.VelocityWithLowPassFilter:
                    type = 3;
                    break;
                case TuningControllerTypes.VelocityWithObserver:
                    type = 4;
                    break;
                case TuningControllerTypes.InnerLoopVelocityWithObserver:
                    type = 5;
                    break;
                case TuningControllerTypes.OuterLoopPosition:
                    type = 6;
                    break;
                case TuningControllerTypes.BackEmfObserver:
                    type = 7;
                    break;
            }
            return type;
        }
    }
}
