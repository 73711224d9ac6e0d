/*
 * Holds two flags, ChannelSelection and ParameterSelection, plus a data element reference for a
 * trigger condition parameter value, all fixed at construction.
 */
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;

using ICITriggerConditionParameterValue = CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Triggers.Condition.ITriggerConditionParameterValue;

namespace CommonNetLib.ConfigurationFile.XddFile.Data.Management.Recorder.Triggers.Condition
{
    public class TriggerConditionParameterValue : ICITriggerConditionParameterValue
    {
        /// <summary>
        /// The two bool arguments are positional, so swapping channelSelection and
        /// parameterSelection compiles without error; nothing checks the flags, so both may be true
        /// or both false.
        /// </summary>
        public TriggerConditionParameterValue(bool channelSelection, bool parameterSelection, IDataElementReference parameterReference)
        {
            this.ChannelSelection = channelSelection;
            this.ParameterSelection = parameterSelection;
            this.ParameterReference = parameterReference;
        }

        public bool ChannelSelection { get; }

        public bool ParameterSelection { get; }

        public IDataElementReference ParameterReference { get; }
    }
}
