/*
 * State of an I/O, located by a parameter reference and a structure variable reference.
 */
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;

namespace CommonNetLib.ConfigurationFile.Interfaces.Data.Management.IOs.IO.Function
{
    public interface IState
    {
        IDataElementReference ParameterReference { get;}
        IDataElementReference StructureVariableReference { get;}
    }
}
