/*
 * Per-channel buffer giving its size and the parameter entries that describe it, with the list
 * returned by ref.
 */
using System.Collections.Generic;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.ParameterDictionary;

namespace CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.DataRecorder.Interfaces
{
    public interface IRecorderChannelBufferProxyCallback
    {
        uint GetBufferSize();
        bool GetBufferParameters(ref List<ParameterEntryProxy> parameterEntryProxies);
    }
}
