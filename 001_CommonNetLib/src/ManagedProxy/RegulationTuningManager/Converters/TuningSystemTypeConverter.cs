/*
 * Returns the enum's own numeric value unchanged, with no range check.
 */
using CommonNetLib.ManagedProxy.RegulationTuningManager.Definitions;

namespace CommonNetLib.ManagedProxy.RegulationTuningManager.Converters
{
    public class TuningSystemTypeConverter
    {
        public static int ToInt(TuningSystemTypes systemType)
        {
            return (int)systemType;
        }
    }
}
