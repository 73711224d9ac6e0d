/*
 * Maps each TuningControllerDesignTypes member to a fixed integer code, from 0 for Controller up
 * to 7 for BackEmfObserver. The mapping uses an explicit switch, so the codes do not depend on the
 * numeric values the enum members carry.
 */
using CommonNetLib.ManagedProxy.RegulationTuningManager.Definitions;


namespace CommonNetLib.ManagedProxy.RegulationTuningManager.Converters
{
    public class TuningControllerDesignTypeConverter
    {
        public static int ToInt(TuningControllerDesignTypes controllerDesignTypes)
        {
            // Any value without a case, such as an integer cast to the enum that no member uses,
            // also yields 0. That result cannot be told apart from Controller.
            var type = 0;

            switch (controllerDesignTypes)
            {
                case TuningControllerDesignTypes.Controller:
                    type = 0;
                    break;
                case TuningControllerDesignTypes.LowPass:
                    type = 1;
                    break;
                case TuningControllerDesignTypes.Observer:
                    type = 2;
                    break;
                case TuningControllerDesignTypes.InnerLoopVelocity:
                    type = 3;
                    break;
                case TuningControllerDesignTypes.InnerLoopObserver:
                    type = 4;
                    break;
                case TuningControllerDesignTypes.OuterLoopPosition:
                    type = 5;
                    break;
                case TuningControllerDesignTypes.OuterLoopFilter:
                    type = 6;
                    break;
                case TuningControllerDesignTypes.BackEmfObserver:
                    type = 7;
                    break;
            }
            return type;
        }
    }
}
