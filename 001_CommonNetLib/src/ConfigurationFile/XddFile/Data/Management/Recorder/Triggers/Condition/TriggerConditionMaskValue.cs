/*
 * Links a trigger attribute, by id reference, to a mask value for a trigger condition; both are
 * stored unchanged and read through get-only properties.
 */
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.DataTypes;

using ICITriggerConditionMaskValue = CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Triggers.Condition.ITriggerConditionMaskValue;

namespace CommonNetLib.ConfigurationFile.XddFile.Data.Management.Recorder.Triggers.Condition
{
    public class TriggerConditionMaskValue : ICITriggerConditionMaskValue
    {
        /// <summary>
        /// The constructor takes the reference first and the value second, the reverse of the
        /// property order below.
        /// </summary>
        public TriggerConditionMaskValue(IIdReference triggerAttributeReference, IValue value)
        {
            this.TriggerAttributeReference = triggerAttributeReference;
            this.Value = value;
        }

        public IValue Value { get; }

        public IIdReference TriggerAttributeReference { get; }
    }
}
