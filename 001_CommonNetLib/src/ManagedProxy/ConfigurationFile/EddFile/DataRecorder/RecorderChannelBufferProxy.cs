namespace CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.DataRecorder
{
    using CommonNetLib.InteropFramework.Interfaces;
    using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.DataRecorder.Interfaces;
    using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.ParameterDictionary;
    using System.Collections.Generic;

    /// <summary>
    /// Proxy class for recorder channel buffer.
    /// </summary>
    public class RecorderChannelBufferProxy : IInteropCallbackInit
    {
        #region Fields

        private IRecorderChannelBufferProxyCallback _proxyCallback;

        #endregion

        #region Methods

        /// <summary>
        /// Gets the size of the recorder channel buffer.
        /// </summary>
        /// <returns>The size in bytes.</returns>
        public uint GetBufferSize()
        {
            // A size of 0 is returned when no callback is attached.
            uint size = 0;

            if (_proxyCallback != null)
            {
                size = _proxyCallback.GetBufferSize();
            }

            return size;
        }

        /// <summary>
        /// Gets the recorder channel buffer parameter values list.
        /// </summary>
        /// <param name="parametersList">The parameter list.</param>
        /// <returns>True if successful, else false.</returns>
        public bool GetBufferParameters(ref List<ConfigurationFile.EddFile.ParameterDictionary.ParameterEntryProxy> parametersList)
        {
            // When unconnected the list is left unchanged and false is returned.
            bool success = false;

            if (_proxyCallback != null)
            {
                success = _proxyCallback.GetBufferParameters(ref parametersList);
            }

            return success;
        }

        #region IInteropCallbackInit Members

        /// <summary>
        /// Init the <see cref="IRecorderChannelBufferProxyCallback"/> interface.
        /// </summary>
        /// <param name="callback">The callback interface.</param>
        /// <returns>True if successful, false if failed.</returns>
        public virtual bool InitCallbackInterface(IInteropCallback callback)
        {
            bool success = false;

            IRecorderChannelBufferProxyCallback proxyCallback =
                callback as IRecorderChannelBufferProxyCallback;
            if (proxyCallback != null)
            {
                _proxyCallback = proxyCallback;
                success = true;
            }

            return success;
        }

        /// <summary>
        /// Resets the <see cref="IRecorderChannelBufferProxyCallback"/> interface.
        /// </summary>
        public void ResetCallbackInterface()
        {
            _proxyCallback = null;
        }

        /// <summary>
        /// Returns the <see cref="IRecorderChannelBufferProxyCallback"/> interface.
        /// </summary>
        /// <returns>The <see cref="IRecorderChannelBufferProxyCallback"/> interface.</returns>
        public IInteropCallback GetCallbackInterface()
        {
            return _proxyCallback as IInteropCallback;
        }

        #endregion

        #endregion
    }
}
