/*
 * Checks an integer against the four TuningMovementState members by casting it and switching on
 * the cast. A match is returned as that member, and any other integer falls back to Undefined.
 */
using CommonNetLib.ManagedProxy.RegulationTuningManager.Definitions;

namespace CommonNetLib.ManagedProxy.RegulationTuningManager.Converters
{
    public class MovementStateConverter
    {
        /// <summary>
        /// Maps a native integer to a movement state. Unknown values become Undefined.
        /// </summary>
        public static TuningMovementState FromIntValue(int value)
        {
            // Kept for every integer that matches no case.
            var state = TuningMovementState.Undefined;
            switch ((TuningMovementState) value)
            {
                case TuningMovementState.Undefined:
                case TuningMovementState.Stopped:
                case TuningMovementState.WillMove:
                case TuningMovementState.Moving:
                    state = (TuningMovementState) value;
                    break;
            }
            return state;
        }
    }
}
