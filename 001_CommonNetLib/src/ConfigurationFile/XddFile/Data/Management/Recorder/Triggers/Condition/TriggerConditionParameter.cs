/*
 * Points a trigger condition at a parameter through a data element reference; it has the same
 * shape as TriggerConditionMode but implements the separate parameter interface.
 */
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;

using ICITriggerConditionParameter = CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Triggers.Condition.ITriggerConditionParameter;

namespace CommonNetLib.ConfigurationFile.XddFile.Data.Management.Recorder.Triggers.Condition
{
    public class TriggerConditionParameter : ICITriggerConditionParameter
    {
        public TriggerConditionParameter(IDataElementReference parameterReference)
        {
            this.ParameterReference = parameterReference;
        }

        public IDataElementReference ParameterReference { get; }
    }
}
