/*
 * Named recorder configuration that exposes its parameter unique ids and reads its parameters into
 * caller-supplied lists passed by value.
 */
using System.Collections.Generic;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.ParameterDictionary;

namespace CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.DataRecorder.Interfaces
{
    public interface IRecorderConfigurationProxyCallback
    {
        string GetName();
        bool GetUniqueIds(List<string> parameterUniqueIds);
        bool ReadParameters(List<ParameterEntryProxy> parameterList);
    }
}
