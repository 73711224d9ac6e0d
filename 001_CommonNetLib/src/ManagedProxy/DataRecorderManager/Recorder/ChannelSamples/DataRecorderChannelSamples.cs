namespace CommonNetLib.ManagedProxy.DataRecorderManager.Recorder.ChannelSamples
{
    using System.Collections.Generic;
    
    /// <summary>
    /// Data recorder channel samples.
    /// </summary>
    public class DataRecorderChannelSamples
    {
        // Properties

        #region Properties

        /// <summary>
        /// Gets the channel index.
        /// </summary>
        public uint ChannelIndex { get; private set; }

        /// <summary>
        /// list with sample data
        /// </summary>
        public List<DataRecorderSample> Samples { get; private set; }

        #endregion Properties

        // Explicit operators

        /// <summary>
        /// Converts channel samples proxy to channel samples.
        /// </summary>
        /// <param name="proxy">Channel samples proxy to convert.</param>
        /// <returns>Converted channel samples.</returns>
        public static  explicit operator DataRecorderChannelSamples(DataRecorderChannelSamplesProxy proxy)
        {
            var samples = new DataRecorderChannelSamples();
            // The index comes back as 0 when the proxy has no callback, so it cannot be told apart
            // from channel 0.
            samples.ChannelIndex = proxy.GetChannelIndex();
            
            List<DataRecorderSample> samplesListItem;
            // When fetching fails, Samples is left null rather than set to an empty list.
            if (proxy.GetSamples(out samplesListItem))
            {
                samples.Samples = samplesListItem;
            }
            
            return samples;
        }
    }
}
