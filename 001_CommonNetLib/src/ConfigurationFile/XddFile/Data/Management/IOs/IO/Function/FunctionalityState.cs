/*
 * Points a functionality state at two data elements, a parameter reference and a structure
 * variable reference, and keeps both unchanged after construction. Mask, Polarity and State have
 * the same two-reference shape but are separate types.
 */
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.IOs.IO.Function;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;

namespace CommonNetLib.ConfigurationFile.XddFile.Data.Management.IOs.IO.Function
{
    public class FunctionalityState : IFunctionalityState
    {
        public FunctionalityState(IDataElementReference parameterReference, IDataElementReference structureVariableReference)
        {
            ParameterReference = parameterReference;
            StructureVariableReference = structureVariableReference;
        }

        public IDataElementReference ParameterReference { get; }

        public IDataElementReference StructureVariableReference { get; }
    }
}
