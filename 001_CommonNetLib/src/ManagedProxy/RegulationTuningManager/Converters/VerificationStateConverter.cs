using CommonNetLib.ManagedProxy.RegulationTuningManager.Definitions;

namespace CommonNetLib.ManagedProxy.RegulationTuningManager.Converters
{
    public class VerificationStateConverter
    {
        /// <summary>
        /// Maps a native integer to a verification state. The commissioning steps and Verified pass
        /// through; any other integer becomes Undefined.
        /// </summary>
        public static ControlLoopVerificationState FromIntValue(int value)
        {
            var verification = ControlLoopVerificationState.Undefined;
            switch ((ControlLoopVerificationState) value)
            {
                case ControlLoopVerificationState.Undefined:
                case ControlLoopVerificationState.CommissioningReference:
                case ControlLoopVerificationState.CommissioningBandwidth:
                case ControlLoopVerificationState.CommissioningStiffness:
                case ControlLoopVerificationState.CommissioningFinalCheck:
                case ControlLoopVerificationState.Verified:
                    verification = (ControlLoopVerificationState) value;
                    break;
            }
            return verification;
        }
    }
}
