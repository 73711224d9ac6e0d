/*
 * One recorder channel: which dictionary parameter it records, its samples, and its identity as
 * unique id, channel index and name.
 */
using System.Collections.Generic;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.ParameterDictionary;

namespace CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.DataRecorder.Interfaces
{
    public interface IRecorderChannelProxyCallback
    {
        ParameterEntryProxy GetRecorderVariable();
        /// <summary>
        /// The candidate variables depend on the userLevel string passed in.
        /// </summary>
        bool GetRecorderVariableSelection(ref List<ParameterEntryProxy> parameterEntryProxies, string userLevel);
        bool SetRecorderVariable(ParameterEntryProxy parameterEntry);
        /// <summary>
        /// The recorded variable can be set from a proxy or from index and subIndex strings, and is
        /// cleared with ResetRecorderVariable.
        /// </summary>
        bool SetRecorderVariable(string index, string subIndex);
        bool ResetRecorderVariable();
        int GetNbOfSamples();
        /// <summary>
        /// Two GetSampleValue overloads return value and time either as doubles or already as text,
        /// each with its unit.
        /// </summary>
        bool GetSampleValue(int sampleIndex, ref double value, ref string valueUnit, ref double time, ref string timeUnit);
        bool GetSampleValue(int sampleIndex, ref string value, ref string valueUnit, ref string time, ref string timeUnit);
        bool SetSampleValue(int sampleIndex, string value);
        string GetUniqueId();
        int GetChannelIndex();
        string GetName();
    }
}
