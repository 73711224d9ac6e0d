/*
 * Reads the value and timestamp of one recorded sample as doubles through out parameters.
 */
using System;

namespace CommonNetLib.ManagedProxy.DataRecorderManager.Recorder.ChannelSamples.Interfaces
{
    public interface IDataRecorderSampleProxyCallback
    {
        bool GetValue(out Double value);
        bool GetTimestamp(out Double timestamp);
    }
}
