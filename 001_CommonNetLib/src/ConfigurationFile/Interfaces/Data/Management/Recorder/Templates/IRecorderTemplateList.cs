/*
 * Template catalogue for a recorder, with four lists: channel selections, parameter selections,
 * trigger attributes and trigger conditions. Each trigger condition combines parameter, mode,
 * high, low and mask parts, and each attribute supplies a typed value.
 */
using System.Collections.Generic;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Channels;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Parameter;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Triggers;

namespace CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Templates
{
    public interface IRecorderTemplateList
    {
        List<IChannelSelection> ChannelSelections { get; }
        List<IParameterSelection> ParameterSelections { get; }
        List<ITriggerAttribute> TriggerAttributes { get; }
        List<ITriggerCondition> TriggerConditions { get; }
    }
}
