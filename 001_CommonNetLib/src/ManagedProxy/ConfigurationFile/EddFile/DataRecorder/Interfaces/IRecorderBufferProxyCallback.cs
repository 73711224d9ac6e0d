/*
 * Callback for a data recorder buffer giving its sample count and buffer size, parameter lists for
 * buffer, configuration and preceding-samples ratio, single references for sampling period, ratio
 * and maximum sample count, and the recording time window.
 */
using System.Collections.Generic;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.ParameterDictionary;

namespace CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.DataRecorder.Interfaces
{
    public interface IRecorderBufferProxyCallback
    {
        int GetNbOfSamples();
        uint GetBufferSize();
        bool GetBufferParameters(ref List<ParameterEntryProxy> parameterEntryProxies);
        bool GetConfigurationParameters(ref List<ParameterEntryProxy> parameterEntryProxies);
        bool GetPrecedingSamplesRatioParameters(ref List<ParameterEntryProxy> parameterEntryProxies);
        bool GetSamplingPeriodReference(ref ParameterEntryProxy parameterEntryProxy);
        bool GetPrecedingSamplesRatioReference(ref ParameterEntryProxy parameterEntryProxy);
        bool GetMaxNbOfSamplesReference(ref ParameterEntryProxy parameterEntryProxy);
        int GetSamplingPeriod();
        /// <summary>
        /// Times come with a unit string and decimal places; GetMinMaxTotalTime returns both bounds
        /// with one shared unit, while SetTotalTime takes a plain double with no unit.
        /// </summary>
        bool GetPrecedingTime(ref double precedingTime, ref string unit, ref ulong decimalPlaces);
        bool GetTotalTime(ref double totalTime, ref string unit, ref ulong decimalPlaces);
        bool GetMinMaxTotalTime(ref double minTime, ref double maxTime, ref string timeUnit);
        bool SetTotalTime(double totalTime);
    }
}
