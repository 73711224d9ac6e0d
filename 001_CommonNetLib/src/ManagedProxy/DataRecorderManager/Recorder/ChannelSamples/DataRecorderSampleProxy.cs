/*
 * Wraps one recorded sample held behind an interop callback and reads its value and timestamp
 * through that callback. The callback is bound by InitCallbackInterface and cleared by
 * ResetCallbackInterface. DataRecorderSample's explicit conversion calls the two getters; the
 * channel samples proxy runs that conversion for each sample before releasing the samples.
 */
namespace CommonNetLib.ManagedProxy.DataRecorderManager.Recorder.ChannelSamples
{
    using CommonNetLib.InteropFramework.Interfaces;
    using CommonNetLib.ManagedProxy.DataRecorderManager.Recorder.ChannelSamples.Interfaces;

    /// <summary>
    /// Data recorder sample.
    /// </summary>
    public class DataRecorderSampleProxy : IInteropCallbackInit
    {
        #region Private fields

        private IDataRecorderSampleProxyCallback _proxyCallback;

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

            // The as-cast yields null for a callback of another interface type, so a mismatched
            // callback is rejected and any earlier binding stays in place.
            var proxyCallback = callback as IDataRecorderSampleProxyCallback;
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
            // After a reset both getters fall back to 0 instead of throwing.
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
        /// Gets the value.
        /// </summary>
        /// <returns>Value</returns>
        public double GetValue()
        {
            // Returns 0 when no callback is bound or the callback reports failure, so a caller
            // cannot tell a failed read from a real zero value.
            double result = 0;
            double value;

            if (_proxyCallback != null && _proxyCallback.GetValue(out value))
            {
                result = value;
            }

            return result;
        }

        /// <summary>
        /// Gets the timestamp.
        /// </summary>
        /// <returns>Timestamp</returns>
        public double GetTimestamp()
        {
            double result = 0;
            double timestamp;

            // Same fallback as GetValue: a failed read yields a timestamp of 0.
            if (_proxyCallback != null && _proxyCallback.GetTimestamp(out timestamp))
            {
                result = timestamp;
            }

            return result;
        }

        #endregion Public methods
    }
}
