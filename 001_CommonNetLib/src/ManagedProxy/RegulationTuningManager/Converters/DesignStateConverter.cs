using CommonNetLib.ManagedProxy.RegulationTuningManager.Definitions;

namespace CommonNetLib.ManagedProxy.RegulationTuningManager.Converters
{
    public class DesignStateConverter
    {
        /// <summary>
        /// Maps a native integer to a design state. Any value outside Undefined, Running and Done
        /// yields Undefined, so an unknown code never gets cast into the enum.
        /// </summary>
        public static ControlLoopDesignState FromIntValue(int value)
        {
            var design = ControlLoopDesignState.Undefined;
            switch ((ControlLoopDesignState) value)
            {
                case ControlLoopDesignState.Undefined:
                case ControlLoopDesignState.Running:
                case ControlLoopDesignState.Done:
                    design = (ControlLoopDesignState) value;
                    break;
            }
            return design;
        }
    }
}
