/*
 * Recorder buffer settings as six IIdReference links: parameter buffer, sampling period, preceding
 * samples ratio, maximum and recorded sample counts, and start offset.
 */
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;

namespace CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Buffers
{
    public interface IBuffer
    {
        IIdReference ParameterBuffer { get;  }
        IIdReference SamplingPeriod { get;  }
        IIdReference PrecedingSamplesRatio { get;  }
        IIdReference MaxNbOfSamples { get;  }
        IIdReference NbOfRecordedSamples { get;  }
        IIdReference StartOffset { get;  }
    }
}
