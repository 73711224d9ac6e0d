/*
 * Mask of a digital input/output, given by a parameter reference and a structure variable
 * reference.
 */
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;

namespace CommonNetLib.ConfigurationFile.Interfaces.Data.Management.IOs.IO.Function
{
    public interface IMask
    {
        IDataElementReference ParameterReference { get;  }
        IDataElementReference StructureVariableReference { get;  }
    }
}
