/*
 * Holds one condition of a support case: references to a parameter, a structure variable, a value
 * configuration set and a value configuration, plus the operator holding condition values and enum
 * entries.
 */
using System;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.Constraints;

namespace CommonNetLib.ConfigurationFile.XddFile.Data.Parameters.Constraints
{
    [Serializable]
    public class Condition : ICondition
    {
        /// <summary>
        /// Takes each part as given with no null checks; all five properties are get-only, so a
        /// condition cannot be changed after construction except through the objects it points to.
        /// </summary>
        public Condition(IDataElementReference parameterReference, IDataElementReference structureVariableReference, IOperator parameterOperator, IDataElementReference valueConfigurationSetReference, IDataElementReference valueConfigurationReference)
        {
            this.ParameterReference = parameterReference;
            this.StructureVariableReference = structureVariableReference;
            this.ParameterOperator = parameterOperator;
            this.ValueConfigurationSetReference = valueConfigurationSetReference;
            this.ValueConfigurationReference = valueConfigurationReference;
        }

        public IDataElementReference ParameterReference { get; }
        public IDataElementReference StructureVariableReference { get; }
        public IOperator ParameterOperator { get; }
        public IDataElementReference ValueConfigurationSetReference { get; }
        public IDataElementReference ValueConfigurationReference { get; }
    }
}
