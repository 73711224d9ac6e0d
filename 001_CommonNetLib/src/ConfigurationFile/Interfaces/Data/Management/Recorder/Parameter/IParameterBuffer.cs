/*
 * Buffer entry that exposes a single IDataElementReference to a parameter.
 */
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;

namespace CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Parameter
{
    public interface IParameterBuffer
    {
        IDataElementReference ParameterReference { get; }
    }
}
