/*
 * Carries a single data element reference for a recorder parameter buffer; it is stored as passed,
 * null included, and cannot be replaced after construction.
 */
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;

using IIRParameterBuffer = CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Parameter.IParameterBuffer;

namespace CommonNetLib.ConfigurationFile.XddFile.Data.Management.Recorder.Parameter
{
    public class ParameterBuffer : IIRParameterBuffer
    {
        public ParameterBuffer(IDataElementReference parameterReference)
        {
            this.ParameterReference = parameterReference;
        }

        public IDataElementReference ParameterReference { get; }
    }
}
