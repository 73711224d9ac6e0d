using CommonNetLib.ManagedProxy.RegulationTuningManager.Definitions;

namespace CommonNetLib.ManagedProxy.RegulationTuningManager.Converters
{
    public class DesignStateConverter
    {
        /// <summary>
        /// Maps a native integer to a design state. Any value outside the enum's members
        /// yields Undefined, so an unknown code never gets cast into the enum.
        /// </summary>
        public static ControlLoopDesignState FromIntValue(int value)
        {
            var design = ControlLoopDesignState.Undefined;
            switch ((ControlLoopDesignState) value)
            {
                case ControlLoopDesignState.Undefined:
                case ControlLoopDesignState.Started:
                case ControlLoopDesignState.Finished:
                case ControlLoopDesignState.Error:
                    design = (ControlLoopDesignState) value;
                    break;
            }
            return design;
        }
    }
}
