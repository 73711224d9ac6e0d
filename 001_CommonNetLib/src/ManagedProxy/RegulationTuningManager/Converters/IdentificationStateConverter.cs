using CommonNetLib.ManagedProxy.RegulationTuningManager.Definitions;

namespace CommonNetLib.ManagedProxy.RegulationTuningManager.Converters
{
    public class IdentificationStateConverter
    {
        /// <summary>
        /// Maps a native integer to an identification state. Only the five listed states pass
        /// through; every other integer becomes Undefined.
        /// </summary>
        public static SystemIdentificationState FromIntValue(int value)
        {
            var state = SystemIdentificationState.Undefined;
            switch ((SystemIdentificationState) value)
            {
                case SystemIdentificationState.Undefined:
                case SystemIdentificationState.BoardTestPassed:
                case SystemIdentificationState.BoardTestNotPassed:
                case SystemIdentificationState.ParameterTestPassed:
                case SystemIdentificationState.ParameterTestNotPassed:
                    state = (SystemIdentificationState) value;
                    break;
            }
            return state;
        }
    }
}
