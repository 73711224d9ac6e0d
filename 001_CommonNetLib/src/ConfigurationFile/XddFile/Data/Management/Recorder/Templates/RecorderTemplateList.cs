/*
 * Collects the four kinds of recorder template entries, which are channel selections, parameter
 * selections, trigger attributes and trigger conditions, each as its own list behind a get-only
 * property.
 */
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Channels;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Parameter;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Triggers;

using System.Collections.Generic;

using IRecorderTemplateList = CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Templates.IRecorderTemplateList;
using ITriggerCondition = CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Triggers.ITriggerCondition;

namespace CommonNetLib.ConfigurationFile.XddFile.Data.Management.Recorder.Templates
{
    public class RecorderTemplateList : IRecorderTemplateList
    {
        /// <summary>
        /// The four lists have different element types, so swapping two arguments fails to compile;
        /// each list is stored by reference, so the caller and this object share the same contents,
        /// and a null list is stored as null.
        /// </summary>
        public RecorderTemplateList(List<IChannelSelection> channelSelections, List<IParameterSelection> parameterSelections, List<ITriggerAttribute> triggerAttributes, List<ITriggerCondition> triggerConditions)
        {
            this.ChannelSelections = channelSelections;
            this.ParameterSelections = parameterSelections;
            this.TriggerAttributes = triggerAttributes;
            this.TriggerConditions = triggerConditions;
        }

        public List<IChannelSelection> ChannelSelections { get; }

        public List<IParameterSelection> ParameterSelections { get; }

        public List<ITriggerAttribute> TriggerAttributes { get; }

        public List<ITriggerCondition> TriggerConditions { get; }
    }
}
