/*
 * Sampling proxies read, bound and set four linked quantities: sampling period, maximum sample
 * count, recorded sample count and total time. Each quantity has a getter, a range getter that
 * returns minimum and maximum through ref parameters, and a setter.
 */
using System;

namespace CommonNetLib.ManagedProxy.DataRecorderManager.Configuration.Sampling.Interfaces
{
    public interface IDataRecorderSamplingProxyCallback
    {
        bool GetSamplingPeriod(ref Double samplingPeriod, ref String unit, ref UInt32 decimalPlaces, ref Double roundingIncrement);
        bool GetSamplingPeriodRange(ref Double minSamplingPeriod, ref Double maxSamplingPeriod);
        /// <summary>
        /// One SetSamplingPeriod overload also carries unit and decimal places, and the other
        /// carries only the value.
        /// </summary>
        bool SetSamplingPeriod(Double samplingPeriod, String unit, UInt32 decimalPlaces);
        bool SetSamplingPeriod(Double samplingPeriod);

        bool GetMaxNbOfSamples(ref Int32 maxNbOfSamples);
        bool GetMaxNbOfSamplesRange(ref Int32 minMaxNbOfSamples, ref Int32 maxMaxNbOfSamples);
        bool SetMaxNbOfSamples(Int32 maxNbOfSamples);

        bool GetNbOfRecordedSamples(ref Int32 numberOfSamples);
        bool GetNbOfRecordedSamplesRange(ref Int32 minNbOfSamples, ref Int32 maxNbOfSamples);
        bool SetNbOfRecordedSamples(Int32 numberOfSamples);

        bool GetTotalTime(ref Double totalTime, ref String unit, ref UInt32 decimalPlaces, ref Double roundingIncrement);
        bool GetTotalTimeRange(ref Double minTotalTime, ref Double maxTotalTime);
        bool SetTotalTime(Double totalTime);
    }
}
