/*
 * Recorder parameter set shaped like the buffer callback, but it also references buffer timestamp,
 * snapshot, control word and status word entries, and it works with preceding samples rather than
 * a preceding-samples ratio.
 */
using System.Collections.Generic;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.ParameterDictionary;

namespace CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.DataRecorder.Interfaces
{
    public interface IRecorderParametersProxyCallback
    {
        /// <summary>
        /// GetNbOfSamples and GetSamplingPeriod return their values directly, while every other
        /// getter here uses ref parameters with a bool result.
        /// </summary>
        int GetNbOfSamples();
        bool GetParameters(ref List<ParameterEntryProxy> parameterEntryProxies);
        bool GetConfigurationParameters(ref List<ParameterEntryProxy> parameterEntryProxies);
        bool GetPrecedingSamplesParameters(ref List<ParameterEntryProxy> parameterEntryProxies);
        /// <summary>
        /// Each Reference getter hands back one ParameterEntryProxy, whereas the Parameters getters
        /// hand back lists.
        /// </summary>
        bool GetSamplingPeriodReference(ref ParameterEntryProxy parameterEntryProxy);
        bool GetPrecedingSamplesReference(ref ParameterEntryProxy parameterEntryProxy);
        bool GetMaxNbOfSamplesReference(ref ParameterEntryProxy parameterEntryProxy);
        bool GetBufferTimestampReference(ref ParameterEntryProxy parameterEntryProxy);
        bool GetRecorderSnapshotReference(ref ParameterEntryProxy parameterEntryProxy);
        bool GetControlWordReference(ref ParameterEntryProxy parameterEntryProxy);
        bool GetStatusWordReference(ref ParameterEntryProxy parameterEntryProxy);
        int GetSamplingPeriod();
        /// <summary>
        /// Preceding and total time each come as a double plus unit and decimal places.
        /// </summary>
        bool GetPrecedingTime(ref double precedingTime, ref string unit, ref ulong decimalPlaces);
        bool GetTotalTime(ref double totalTime, ref string unit, ref ulong decimalPlaces);
        bool GetMinMaxTotalTime(ref double minTime, ref double maxTime, ref string timeUnit);
        bool SetTotalTime(double totalTime);
    }
}
