namespace CommonNetLib.ManagedProxy.DataRecorderManager.Recorder.ChannelSamples
{
    using System.Collections.Generic;

    using CommonNetLib.InteropFramework.Interfaces;
    using CommonNetLib.ManagedProxy.DataRecorderManager.Recorder.ChannelSamples.Interfaces;

    /// <summary>
    /// Data recorder channel samples.
    /// </summary>
    public class DataRecorderChannelSamplesProxy : IInteropCallbackInit
    {
        #region Private fields

        /// <summary>
        /// Null until a callback is set. Each getter then falls back to 0 or false.
        /// </summary>
        private IDataRecorderChannelSamplesProxyCallback _proxyCallback;

        #endregion Private fields

        #region IInteropCallbackInit implementation

        /// <summary>
        /// Initializes the callback interface.
        /// </summary>
        /// <param name="callback">Callback object.</param>
        /// <returns>Returns true if initialization succeeds.</returns>
        public bool InitCallbackInterface(IInteropCallback callback)
        {
            var result = false;

            var proxyCallback = callback as IDataRecorderChannelSamplesProxyCallback;
            if (proxyCallback != null)
            {
                _proxyCallback = proxyCallback;
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Resets the callback interface.
        /// </summary>
        public void ResetCallbackInterface()
        {
            _proxyCallback = null;
        }

        /// <summary>
        /// Gets the callback interface.
        /// </summary>
        /// <returns>Callback object.</returns>
        public IInteropCallback GetCallbackInterface()
        {
            return _proxyCallback as IInteropCallback;
        }

        #endregion IInteropCallbackInit implementation

        #region Public methods

        

        /// <summary>
        /// Gets the channel index.
        /// </summary>
        /// <returns>Channel index</returns>
        public uint GetChannelIndex()
        {
            uint result = 0;
            uint channelIndex;

            // Falls back to 0 when the callback is missing or the query fails, so the caller
            // cannot see the failure.
            if (_proxyCallback != null && _proxyCallback.GetChannelIndex(out channelIndex))
            {
                result = channelIndex;
            }

            return result;
        }

        /// <summary>
        /// Gets the samples.
        /// </summary>
        /// <param name="samples">Samples.</param>
        /// <returns>Returns true, if samples could be obtained.</returns>
        private bool GetSamples(List<DataRecorderSampleProxy> samples)
        {
            var result = false;

            if (_proxyCallback != null && _proxyCallback.GetSamples(samples))
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Gets the samples.
        /// </summary>
        /// <param name="samples">Samples.</param>
        /// <returns>Returns true, if samples could be obtained.</returns>
        public bool GetSamples(out List<DataRecorderSample> samples)
        {
            var samplesProxyItems = new List<DataRecorderSampleProxy>();
            samples = new List<DataRecorderSample>();
            // The proxies are converted to plain samples first, and the native buffer is released
            // afterwards.
            var result = GetSamples(samplesProxyItems);

            if (result)
            {
                foreach (var samplesProxy in samplesProxyItems)
                {
                    samples.Add((DataRecorderSample)samplesProxy);
                }

                // The release result decides the method's return value. A failed release therefore
                // returns false even though samples is filled.
                result = ReleaseSamples();
            }

            return result;
        }

        /// <summary>
        /// Releases the samples.
        /// </summary>
        /// <returns>Returns true, if samples could be released.</returns>
        private bool ReleaseSamples()
        {
            var result = false;

            if (_proxyCallback != null && _proxyCallback.ReleaseSamples())
            {
                result = true;
            }

            return result;
        }

        #endregion Public methods
    }
}
