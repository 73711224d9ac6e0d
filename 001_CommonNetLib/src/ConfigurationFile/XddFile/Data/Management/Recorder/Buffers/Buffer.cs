/*
 * Describes a recorder buffer through six references: the parameter buffer, sampling period,
 * preceding-samples ratio, maximum sample count, recorded sample count and start offset. Each
 * member is an IIdReference rather than a raw number. All six are set once by the constructor and
 * are not reassigned afterwards.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Buffers;

namespace CommonNetLib.ConfigurationFile.XddFile.Data.Management.Recorder.Buffers
{
    [SuppressMessage("StyleCop.CSharp.ReadabilityRules", "SA1611:ElementParametersMustBeDocumented", Justification = "Reviewed.")]
    public class Buffer : IBuffer
    {
        /// <summary>
        /// Arguments map to properties by name, so numberOfRecordedSamples feeds
        /// NbOfRecordedSamples. All six arguments share one type, so the compiler cannot catch
        /// arguments passed in the wrong order.
        /// </summary>
        public Buffer(IIdReference parameterBuffer, IIdReference samplingPeriod, IIdReference precedingSamplesRatio, IIdReference maxNbOfSamples, IIdReference numberOfRecordedSamples, IIdReference startOffset)
        {
            this.ParameterBuffer = parameterBuffer;
            this.SamplingPeriod = samplingPeriod;
            this.PrecedingSamplesRatio = precedingSamplesRatio;
            this.MaxNbOfSamples = maxNbOfSamples;
            this.NbOfRecordedSamples = numberOfRecordedSamples;
            this.StartOffset = startOffset;
        }

        #region IBuffer Members

        public IIdReference ParameterBuffer { get; private set; }

        public IIdReference SamplingPeriod { get; private set; }

        public IIdReference PrecedingSamplesRatio { get; private set; }

        public IIdReference MaxNbOfSamples { get; private set; }

        public IIdReference NbOfRecordedSamples { get; private set; }

        public IIdReference StartOffset { get; private set; }

        #endregion
    }
}
