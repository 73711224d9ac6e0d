/*
 * A channel-samples proxy reads its channel index through out, fills a caller-owned list with
 * sample proxies, and releases its samples.
 */
using System;
using System.Collections.Generic;

namespace CommonNetLib.ManagedProxy.DataRecorderManager.Recorder.ChannelSamples.Interfaces
{
    public interface IDataRecorderChannelSamplesProxyCallback
    {
        bool GetChannelIndex(out UInt32 index);

        bool GetSamples(List<DataRecorderSampleProxy> samples);
        bool ReleaseSamples();
    }
}
