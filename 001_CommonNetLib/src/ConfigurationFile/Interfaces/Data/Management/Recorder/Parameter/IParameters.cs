/*
 * Recorder control parameters as eight IIdReference links: sampling period, preceding samples,
 * maximum samples, recorded samples, buffer timestamp, snapshot, control word and status word.
 */
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;

namespace CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Parameter
{
    public interface IParameters
    {
        IIdReference SamplingPeriod { get; }
        IIdReference PrecedingSamples { get; }
        IIdReference MaxNbOfSamples { get; }
        IIdReference NbOfRecordedSamples { get;  }
        IIdReference BufferTimestamp { get; }
        IIdReference RecorderSnapshot { get; }
        IIdReference RecorderControlWord { get; }
        IIdReference RecorderStatusWord { get; }
    }
}
