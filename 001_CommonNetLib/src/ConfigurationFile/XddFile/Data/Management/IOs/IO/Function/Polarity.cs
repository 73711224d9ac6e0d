/*
 * Refers to a polarity setting through a parameter reference and a structure variable reference.
 * It stores no polarity value of its own, and neither reference can be replaced after
 * construction.
 */
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.IOs.IO.Function;

namespace CommonNetLib.ConfigurationFile.XddFile.Data.Management.IOs.IO.Function
{
    public class Polarity : IPolarity
    {
        public Polarity(IDataElementReference parameterReference, IDataElementReference structureVariableReference)
        {
            ParameterReference = parameterReference;
            StructureVariableReference = structureVariableReference;
        }

        public IDataElementReference ParameterReference { get; }

        public IDataElementReference StructureVariableReference { get; }
    }
}
