/*
 * Converts an integer into a ControlLoopVerificationState by casting it. The cast is kept only
 * when it names one of the seven listed states.
 */
using CommonNetLib.ManagedProxy.RegulationTuningManager.Definitions;

namespace CommonNetLib.ManagedProxy.RegulationTuningManager.Converters
{
    public class VerificationStateConverter
    {
        /// <summary>
        /// Maps a native integer to a verification state. The enum's members pass
        /// through; any other integer becomes Undefined.
        /// </summary>
        public static ControlLoopVerificationState FromIntValue(int value)
        {
            // Kept for every integer that matches no case, for example one larger than every
            // member's value.
            var verification = ControlLoopVerificationState.Undefined;
            switch ((ControlLoopVerificationState) value)
            {
                case ControlLoopVerificationState.Undefined:
                case ControlLoopVerificationState.Starting:
                case ControlLoopVerificationState.Started:
                case ControlLoopVerificationState.Stopping:
                case ControlLoopVerificationState.Stopped:
                case ControlLoopVerificationState.Finished:
                case ControlLoopVerificationState.Error:
                    verification = (ControlLoopVerificationState) value;
                    break;
            }
            return verification;
        }
    }
}
