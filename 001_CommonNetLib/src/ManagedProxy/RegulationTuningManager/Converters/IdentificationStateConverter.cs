using CommonNetLib.ManagedProxy.RegulationTuningManager.Definitions;

namespace CommonNetLib.ManagedProxy.RegulationTuningManager.Converters
{
    public class IdentificationStateConverter
    {
        /// <summary>
        /// Maps a native integer to an identification state. Only the listed states pass
        /// through; every other integer becomes Undefined.
        /// </summary>
        public static SystemIdentificationState FromIntValue(int value)
        {
            var state = SystemIdentificationState.Undefined;
            switch ((SystemIdentificationState) value)
            {
                case SystemIdentificationState.Undefined:
                case SystemIdentificationState.Starting:
                case SystemIdentificationState.Started:
                case SystemIdentificationState.Stopped:
                case SystemIdentificationState.Finished:
                case SystemIdentificationState.Error:
                    state = (SystemIdentificationState) value;
                    break;
            }
            return state;
        }
    }
}
