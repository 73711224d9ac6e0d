/*
 * Refers to a state through a parameter reference and a structure variable reference, both set
 * once by the constructor. The class holds no state value itself and does no null checks.
 */
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.IOs.IO.Function;

namespace CommonNetLib.ConfigurationFile.XddFile.Data.Management.IOs.IO.Function
{
    public class State : IState
    {
        public State(IDataElementReference parameterReference, IDataElementReference structureVariableReference)
        {
            ParameterReference = parameterReference;
            StructureVariableReference = structureVariableReference;
        }

        public IDataElementReference ParameterReference { get; }

        public IDataElementReference StructureVariableReference { get; }
    }
}
