using CommonNetLib.ManagedProxy.RegulationTuningManager.Definitions;

namespace CommonNetLib.ManagedProxy.RegulationTuningManager.Converters
{
    public class MovementStateConverter
    {
        /// <summary>
        /// Maps a native integer to a movement state. Unknown values become Undefined, which
        /// callers must not treat as Allowed.
        /// </summary>
        public static TuningMovementState FromIntValue(int value)
        {
            var state = TuningMovementState.Undefined;
            switch ((TuningMovementState) value)
            {
                case TuningMovementState.Undefined:
                case TuningMovementState.NotAllowed:
                case TuningMovementState.Allowed:
                    state = (TuningMovementState) value;
                    break;
            }
            return state;
        }
    }
}
