/*
 * Groups id references to eight recorder items: sampling period, preceding samples, maximum and
 * recorded sample counts, buffer timestamp, snapshot, and the control and status words, each set
 * once in the constructor.
 */
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;

using IIRParameters = CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Parameter.IParameters;

namespace CommonNetLib.ConfigurationFile.XddFile.Data.Management.Recorder.Parameter
{
    public class Parameters : IIRParameters
    {
        /// <summary>
        /// All eight parameters have the type IIdReference, so passing them in the wrong order
        /// still compiles and puts references in the wrong properties; callers must keep this exact
        /// order.
        /// </summary>
        public Parameters(
            IIdReference samplingPeriod, 
            IIdReference precedingSamples, 
            IIdReference maxNbOfSamples, 
            IIdReference numberOfRecordedSamples, 
            IIdReference bufferTimestamp, 
            IIdReference recorderSnapshot, 
            IIdReference recorderControlWord, 
            IIdReference recorderStatusWord)
        {
            this.SamplingPeriod = samplingPeriod;
            this.PrecedingSamples = precedingSamples;
            this.MaxNbOfSamples = maxNbOfSamples;
            // The argument numberOfRecordedSamples is exposed under the name NbOfRecordedSamples.
            this.NbOfRecordedSamples = numberOfRecordedSamples;
            this.BufferTimestamp = bufferTimestamp;
            this.RecorderSnapshot = recorderSnapshot;
            this.RecorderControlWord = recorderControlWord;
            this.RecorderStatusWord = recorderStatusWord;
        }

        public IIdReference SamplingPeriod { get; }

        public IIdReference PrecedingSamples { get; }

        public IIdReference MaxNbOfSamples { get; }

        public IIdReference NbOfRecordedSamples { get; }

        public IIdReference BufferTimestamp { get; }

        public IIdReference RecorderSnapshot { get; }

        public IIdReference RecorderControlWord { get; }

        public IIdReference RecorderStatusWord { get; }
    }
}
