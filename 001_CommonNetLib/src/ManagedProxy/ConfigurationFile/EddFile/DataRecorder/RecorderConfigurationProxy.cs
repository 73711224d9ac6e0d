namespace CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.DataRecorder
{
    using CommonNetLib.InteropFramework.Interfaces;
    using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.DataRecorder.Interfaces;
    using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.ParameterDictionary;
    using System.Collections.Generic;

    /// <summary>
    /// Proxy class for recorder configuration.
    /// </summary>
    public class RecorderConfigurationProxy : IInteropCallbackInit
    {
        #region Fields

        private IRecorderConfigurationProxyCallback _proxyCallback;

        #endregion

        #region IInteropCallbackInit Members

        /// <summary>
        /// Init the <see cref="IRecorderConfigurationProxyCallback"/> interface.
        /// </summary>
        /// <param name="callback">The callback interface.</param>
        /// <returns>True if successful, false if failed.</returns>
        public bool InitCallbackInterface(IInteropCallback callback)
        {
            bool success = false;

            IRecorderConfigurationProxyCallback proxyCallback =
                callback as IRecorderConfigurationProxyCallback;
            if (proxyCallback != null)
            {
                _proxyCallback = proxyCallback;
                success = true;
            }

            return success;
        }

        /// <summary>
        /// Resets the <see cref="IRecorderConfigurationProxyCallback"/> interface.
        /// </summary>
        public void ResetCallbackInterface()
        {
            _proxyCallback = null;
        }

        /// <summary>
        /// Returns the <see cref="IRecorderConfigurationProxyCallback"/> interface.
        /// </summary>
        /// <returns>The <see cref="IRecorderConfigurationProxyCallback"/> interface.</returns>
        public IInteropCallback GetCallbackInterface()
        {
            return _proxyCallback as IInteropCallback;
        }


        #endregion

        #region Properties

        /// <summary>
        /// Gets the <see cref="RecorderConfiguration"/> name.
        /// </summary>
        public string Name
        {
            get
            {
                string name = string.Empty;

                if (_proxyCallback != null)
                {
                    name = _proxyCallback.GetName();
                }

                return name;
            }
        }

        /// <summary>
        /// Gets the parameter unique ids enumerator.
        /// </summary>
        public IEnumerable<string> ParameterUniqueIds
        {
            get
            {
                // A new list is created on each access and filled by the callback, so callers get
                // an empty enumeration when unconnected.
                List<string> uniqueIds = new List<string>();

                if (_proxyCallback != null)
                {
                    _proxyCallback.GetUniqueIds(uniqueIds);
                }

                return uniqueIds;
            }
        }

        #endregion

        /// <summary>
        /// Reads the given <see cref="ConfigurationFile.EddFile.ParameterDictionary.ParameterEntryProxy"/> list
        /// by setting its values to the corresponding value of each parameter.
        /// </summary>
        /// <param name="parameterList">The list of parameter entries to get the values from.</param>
        /// <returns>True if successful, false if failed.</returns>
        public bool ReadParameters(List<ConfigurationFile.EddFile.ParameterDictionary.ParameterEntryProxy> parameterList)
        {
            bool success = false;

            if (_proxyCallback != null)
            {
                // The entries in the list are updated in place by the callback. The list itself is
                // not replaced.
                success = _proxyCallback.ReadParameters(parameterList);
            }

            return success;
        }
    }
}
