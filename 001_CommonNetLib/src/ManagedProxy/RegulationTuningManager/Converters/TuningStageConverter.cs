/*
 * Turns an integer into a TuningStage by casting it and checking it against the five named stages.
 * Any other integer gives Undefined.
 */
using CommonNetLib.ManagedProxy.RegulationTuningManager.Definitions;

namespace CommonNetLib.ManagedProxy.RegulationTuningManager.Converters
{
    public class TuningStageConverter
    {
        public static TuningStage FromIntValue(int value)
        {
            // Fallback kept for integers that are not one of the listed stages.
            var stage = TuningStage.Undefined;
            switch ((TuningStage) value)
            {
                case TuningStage.Auto:
                case TuningStage.Identification:
                case TuningStage.Design:
                case TuningStage.Verification:
                case TuningStage.Undefined:
                    stage = (TuningStage) value;
                    break;
            }
            return stage;
        }
    }
}
