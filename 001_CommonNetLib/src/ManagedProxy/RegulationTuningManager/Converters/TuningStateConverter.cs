using CommonNetLib.ManagedProxy.RegulationTuningManager.Definitions;

namespace CommonNetLib.ManagedProxy.RegulationTuningManager.Converters
{
    public class TuningStateConverter
    {
        /// <summary>
        /// Maps a native integer to the tuning manager phase. Any value outside the enum's members
        /// gives Undefined.
        /// </summary>
        public static RegulationTuningManagerState FromIntValue(int value)
        {
            var state = RegulationTuningManagerState.Undefined;
            switch ((RegulationTuningManagerState) value)
            {
                case RegulationTuningManagerState.Undefined:
                case RegulationTuningManagerState.Started:
                case RegulationTuningManagerState.Stopped:
                case RegulationTuningManagerState.Finished:
                case RegulationTuningManagerState.Error:
                    state = (RegulationTuningManagerState) value;
                    break;
            }
            return state;
        }
    }
}
