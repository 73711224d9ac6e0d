namespace CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.DataRecorder
{
    using CommonNetLib.InteropFramework.Interfaces;
    using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.DataRecorder.Interfaces;
    using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.ParameterDictionary;
    using System.Collections.Generic;

    /// <summary>
    /// Proxy class for recorder channel.
    /// </summary>
    public class RecorderChannelProxy : IInteropCallbackInit
    {
        #region Fields

        private IRecorderChannelProxyCallback _proxyCallback;

        #endregion

        #region Methods

        /// <summary>
        /// Gets the list of the recorder variable selection.
        /// </summary>
        /// <param name="selectionList">The selection list.</param>
        /// <param name="userLevel">The user level used to select the selection list.</param>
        /// <returns>True if successful, else false.</returns>
        public bool GetRecorderVariableSelection(ref List<ConfigurationFile.EddFile.ParameterDictionary.ParameterEntryProxy> selectionList, string userLevel)
        {
            // The userLevel argument is forwarded unchanged, and the native side decides which
            // entries it admits.
            bool success = false;

            if (_proxyCallback != null)
            {
                success = _proxyCallback.GetRecorderVariableSelection(ref selectionList, userLevel);
            }

            return success;
        }

        /// <summary>
        /// Gets the recorder's channel variable.
        /// </summary>
        /// <returns>The recorder's channel variable parameter entry.</returns>
        public ConfigurationFile.EddFile.ParameterDictionary.ParameterEntryProxy GetRecorderVariable()
        {
            // Callers must handle null when no callback is attached.
            ConfigurationFile.EddFile.ParameterDictionary.ParameterEntryProxy parameterEntry = null;

            if (_proxyCallback != null)
            {
                parameterEntry = _proxyCallback.GetRecorderVariable();
            }

            return parameterEntry;
        }

        /// <summary>
        /// Sets the recorder's channel variable using the selected parameter entry.
        /// </summary>
        /// <param name="parameterEntry">The selected variable.</param>
        /// <returns>True if successful, else false.</returns>
        public bool SetRecorderVariable(ConfigurationFile.EddFile.ParameterDictionary.ParameterEntryProxy parameterEntry)
        {
            bool success = false;

            if (_proxyCallback != null)
            {
                success = _proxyCallback.SetRecorderVariable(parameterEntry);
            }

            return success;
        }

        /// <summary>
        /// Sets the recorder's channel variable using index and subindex.
        /// </summary>
        /// <param name="index">The variable's index.</param>
        /// <param name="subIndex">The variable's subindex.</param>
        /// <returns>True if successful, else false.</returns>
        public bool SetRecorderVariable(string index, string subIndex)
        {
            bool success = false;

            if (_proxyCallback != null)
            {
                success = _proxyCallback.SetRecorderVariable(index, subIndex);
            }

            return success;
        }

        /// <summary>
        /// Resets the recorder's channel variable.
        /// </summary>
        /// <returns>True if successful, else false.</returns>
        public bool ResetRecorderVariable()
        {
            bool success = false;

            if (_proxyCallback != null)
            {
                success = _proxyCallback.ResetRecorderVariable();
            }

            return success;
        }

        /// <summary>
        /// Gets the recorder's channel number of samples.
        /// </summary>
        /// <returns>The number of samples.</returns>
        public int GetNbOfSamples()
        {
            int nbOfSamples = 0;

            if (_proxyCallback != null)
            {
                nbOfSamples = _proxyCallback.GetNbOfSamples();
            }

            return nbOfSamples;
        }

        /// <summary>
        /// Gets the sample value corresponding to the given index.
        /// </summary>
        /// <param name="sampleIndex">The index of the sample.</param>
        /// <param name="value">The sample value.</param>
        /// <param name="valueUnit">The sample value unit.</param>
        /// <param name="time">The sample time.</param>
        /// <param name="timeUnit">The sample time unit.</param>
        /// <returns>True if successful, else false.</returns>
        public bool GetSampleValue(int sampleIndex, ref double value, ref string valueUnit, ref double time, ref string timeUnit)
        {
            // When false is returned the ref arguments keep their incoming values. The sampleIndex
            // is not range-checked here.
            bool success = false;

            if (_proxyCallback != null)
            {
                success = _proxyCallback.GetSampleValue(sampleIndex, ref value, ref valueUnit, ref time, ref timeUnit);
            }

            return success;
        }

        /// <summary>
        /// Gets the sample value corresponding to the given index.
        /// </summary>
        /// <param name="sampleIndex">The index of the sample.</param>
        /// <param name="value">The sample value formatted in a string.</param>
        /// <param name="valueUnit">The sample value unit formatted in a string.</param>
        /// <param name="time">The sample time formatted in a string.</param>
        /// <param name="timeUnit">The sample time unit formatted in a string.</param>
        /// <returns>True if successful, else false.</returns>
        public bool GetSampleValue(int sampleIndex, ref string value, ref string valueUnit, ref string time, ref string timeUnit)
        {
            bool success = false;

            if (_proxyCallback != null)
            {
                success = _proxyCallback.GetSampleValue(sampleIndex, ref value, ref valueUnit, ref time, ref timeUnit);
            }

            return success;
        }

        /// <summary>
        /// Sets the sample value corresponding to the given index.
        /// </summary>
        /// <param name="sampleIndex">The index of the sample.</param>
        /// <param name="value">The sample value.</param>
        /// <returns>True if successful, else false.</returns>
        public bool SetSampleValue(int sampleIndex, string value)
        {
            // The value is passed as text, and parsing or validation happens in the callback.
            bool success = false;

            if (_proxyCallback != null)
            {
                success = _proxyCallback.SetSampleValue(sampleIndex, value);
            }

            return success;
        }

        /// <summary>
        /// Gets the recorder's channel unique id.
        /// </summary>
        /// <returns>The recorder's channel unique id.</returns>
        public string GetUniqueId()
        {
            string uniqueId = string.Empty;

            if (_proxyCallback != null)
            {
                uniqueId = _proxyCallback.GetUniqueId();
            }

            return uniqueId;
        }

        /// <summary>
        /// Gets the recorder channel's current channel index.
        /// </summary>
        /// <returns>The recorder channel's current channel index.</returns>
        public int GetChannelIndex()
        {
            // Index 0 is also the unconnected default.
            int index = 0;

            if (_proxyCallback != null)
            {
                index = _proxyCallback.GetChannelIndex();
            }

            return index;
        }

        /// <summary>
        /// Gets the recorder channel's name.
        /// </summary>
        /// <returns>The recorder channel's name.</returns>
        public string GetName()
        {
            string name = string.Empty;

            if (_proxyCallback != null)
            {
                name = _proxyCallback.GetName();
            }

            return name;
        }

        #region IInteropCallbackInit Members

        /// <summary>
        /// Init the <see cref="IRecorderChannelProxyCallback"/> interface.
        /// </summary>
        /// <param name="callback">The callback interface.</param>
        /// <returns>True if successful, false if failed.</returns>
        public virtual bool InitCallbackInterface(IInteropCallback callback)
        {
            bool success = false;

            IRecorderChannelProxyCallback proxyCallback =
                callback as IRecorderChannelProxyCallback;
            if (proxyCallback != null)
            {
                _proxyCallback = proxyCallback;
                success = true;
            }

            return success;
        }

        /// <summary>
        /// Resets the <see cref="IRecorderChannelProxyCallback"/> interface.
        /// </summary>
        public void ResetCallbackInterface()
        {
            _proxyCallback = null;
        }

        /// <summary>
        /// Returns the <see cref="IRecorderChannelProxyCallback"/> interface.
        /// </summary>
        /// <returns>The <see cref="IRecorderChannelProxyCallback"/> interface.</returns>
        public IInteropCallback GetCallbackInterface()
        {
            return _proxyCallback as IInteropCallback;
        }

        #endregion

        #endregion
    }
}
