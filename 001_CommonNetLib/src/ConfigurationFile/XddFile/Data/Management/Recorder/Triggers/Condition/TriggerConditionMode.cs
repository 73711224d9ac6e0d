/*
 * Holds the data element reference of the parameter behind a trigger condition mode; the reference
 * is stored as given and is fixed after construction.
 */
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;

using ICITriggerConditionMode = CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Triggers.Condition.ITriggerConditionMode;

namespace CommonNetLib.ConfigurationFile.XddFile.Data.Management.Recorder.Triggers.Condition
{
    public class TriggerConditionMode : ICITriggerConditionMode
    {
        public TriggerConditionMode(IDataElementReference parameterReference)
        {
            this.ParameterReference = parameterReference;
        }

        public IDataElementReference ParameterReference { get; }
    }
}
