using CommonNetLib.ManagedProxy.RegulationTuningManager.Definitions;

namespace CommonNetLib.ManagedProxy.RegulationTuningManager.Converters
{
    public class TuningStateConverter
    {
        /// <summary>
        /// Maps a native integer to the tuning manager phase. Any value outside Identification,
        /// Design and Verification gives Undefined.
        /// </summary>
        public static RegulationTuningManagerState FromIntValue(int value)
        {
            var state = RegulationTuningManagerState.Undefined;
            switch ((RegulationTuningManagerState) value)
            {
                case RegulationTuningManagerState.Undefined:
                case RegulationTuningManagerState.Identification:
                case RegulationTuningManagerState.Design:
                case RegulationTuningManagerState.Verification:
                    state = (RegulationTuningManagerState) value;
                    break;
            }
            return state;
        }
    }
}
