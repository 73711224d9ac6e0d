/*
 * Refers to a mask through two data element references, one to a parameter and one to a structure
 * variable. The class holds no mask bits of its own, only these two references, and both are fixed
 * at construction.
 */
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.IOs.IO.Function;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;

namespace CommonNetLib.ConfigurationFile.XddFile.Data.Management.IOs.IO.Function
{
    public class Mask : IMask
    {
        public Mask(IDataElementReference parameterReference, IDataElementReference structureVariableReference)
        {
            ParameterReference = parameterReference;
            StructureVariableReference = structureVariableReference;
        }

        public IDataElementReference ParameterReference { get; }

        public IDataElementReference StructureVariableReference { get; }
    }
}
