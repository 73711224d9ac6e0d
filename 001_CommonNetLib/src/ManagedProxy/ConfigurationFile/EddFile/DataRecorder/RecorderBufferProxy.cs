namespace CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.DataRecorder
{
    using CommonNetLib.InteropFramework.Interfaces;
    using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.DataRecorder.Interfaces;
    using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.ParameterDictionary;
    using System.Collections.Generic;

    /// <summary>
    /// Proxy class for recorder buffer.
    /// </summary>
    public class RecorderBufferProxy : IInteropCallbackInit
    {
        #region Fields

        private IRecorderBufferProxyCallback _proxyCallback;

        #endregion

        #region Properties

        /// <summary>
        /// Gets the sampling period reference.
        /// </summary>
        public ConfigurationFile.EddFile.ParameterDictionary.ParameterEntryProxy SamplingPeriodReference
        {
            get
            {
                // Null means either no callback is attached or the native lookup failed. The
                // temporary value is copied only on success, so a partial result is never
                // returned.
                ConfigurationFile.EddFile.ParameterDictionary.ParameterEntryProxy parameterEntry = null;

                if (_proxyCallback != null)
                {
                    ConfigurationFile.EddFile.ParameterDictionary.ParameterEntryProxy tempParameterEntry = null;
                    if (_proxyCallback.GetSamplingPeriodReference(ref tempParameterEntry))
                    {
                        parameterEntry = tempParameterEntry;
                    }
                }

                return parameterEntry;
            }
        }

        /// <summary>
        /// Gets the preceding samples ratio reference.
        /// </summary>
        public ConfigurationFile.EddFile.ParameterDictionary.ParameterEntryProxy PrecedingSamplesRatioReference
        {
            get
            {
                ConfigurationFile.EddFile.ParameterDictionary.ParameterEntryProxy parameterEntry = null;

                if (_proxyCallback != null)
                {
                    ConfigurationFile.EddFile.ParameterDictionary.ParameterEntryProxy tempParameterEntry = null;
                    if (_proxyCallback.GetPrecedingSamplesRatioReference(ref tempParameterEntry))
                    {
                        parameterEntry = tempParameterEntry;
                    }
                }

                return parameterEntry;
            }
        }

        /// <summary>
        /// Gets the maximum number of samples reference.
        /// </summary>
        public ConfigurationFile.EddFile.ParameterDictionary.ParameterEntryProxy MaxNbOfSamplesReference
        {
            get
            {
                ConfigurationFile.EddFile.ParameterDictionary.ParameterEntryProxy parameterEntry = null;

                if (_proxyCallback != null)
                {
                    ConfigurationFile.EddFile.ParameterDictionary.ParameterEntryProxy tempParameterEntry = null;
                    if (_proxyCallback.GetMaxNbOfSamplesReference(ref tempParameterEntry))
                    {
                        parameterEntry = tempParameterEntry;
                    }
                }

                return parameterEntry;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Gets the recorder buffer's number of samples for each channel.
        /// </summary>
        /// <returns>The number of samples of each channel.</returns>
        public int GetNbOfSamples()
        {
            // When unconnected, 0 samples, a buffer size of 0 and a sampling period of 0 are
            // returned. Callers dividing by the period must guard against 0.
            int nbOfSamples = 0;

            if (_proxyCallback != null)
            {
                nbOfSamples = _proxyCallback.GetNbOfSamples();
            }

            return nbOfSamples;
        }

        /// <summary>
        /// Gets the recorder buffer size.
        /// </summary>
        /// <returns>The buffer size in bytes.</returns>
        public uint GetBufferSize()
        {
            uint bufferSize = 0;

            if (_proxyCallback != null)
            {
                bufferSize = _proxyCallback.GetBufferSize();
            }

            return bufferSize;
        }

        /// <summary>
        /// Gets the recorder buffer parameters.
        /// </summary>
        /// <param name="parametersList">The buffer parameters list.</param>
        /// <returns>True if successful, else false.</returns>
        public bool GetBufferParameters(ref List<ConfigurationFile.EddFile.ParameterDictionary.ParameterEntryProxy> parametersList)
        {
            // The list is passed by reference and may be replaced or filled by the callback. When
            // unconnected it is left untouched and false is returned.
            bool success = false;

            if (_proxyCallback != null)
            {
                success = _proxyCallback.GetBufferParameters(ref parametersList);
            }

            return success;
        }

        /// <summary>
        /// Gets the recorder buffer configuration parameters.
        /// </summary>
        /// <param name="parametersList">The buffer configuration parameters list.</param>
        /// <returns>True if successful, else false.</returns>
        public bool GetConfigurationParameters(ref List<ConfigurationFile.EddFile.ParameterDictionary.ParameterEntryProxy> parametersList)
        {
            bool success = false;

            if (_proxyCallback != null)
            {
                success = _proxyCallback.GetConfigurationParameters(ref parametersList);
            }

            return success;
        }

        /// <summary>
        /// Gets the recorder buffer preceding samples ratio parameters.
        /// </summary>
        /// <param name="parametersList">The buffer preceding parameters list.</param>
        /// <returns>True if successful, else false.</returns>
        public bool GetPrecedingSamplesRatioParameters(ref List<ConfigurationFile.EddFile.ParameterDictionary.ParameterEntryProxy> parametersList)
        {
            bool success = false;

            if (_proxyCallback != null)
            {
                success = _proxyCallback.GetPrecedingSamplesRatioParameters(ref parametersList);
            }

            return success;
        }

        /// <summary>
        /// Gets the sampling period in milliseconds.
        /// </summary>
        /// <returns>The sampling period in milliseconds.</returns>
        public int GetSamplingPeriod()
        {
            int samplingPeriod = 0;

            if (_proxyCallback != null)
            {
                samplingPeriod = _proxyCallback.GetSamplingPeriod();
            }

            return samplingPeriod;
        }

        /// <summary>
        /// Gets the preceding time.
        /// </summary>
        /// <param name="precedingTime">The preceding time.</param>
        /// <param name="unit">The preceding time unit.</param>
        /// <param name="decimalPlaces">The preceding time decimal places.</param>
        /// <returns>True if successful, else false.</returns>
        public bool GetPrecedingTime(ref double precedingTime, ref string unit, ref ulong decimalPlaces)
        {
            // The out values keep the caller's initial contents when false is returned because no
            // callback is attached.
            bool success = false;

            if (_proxyCallback != null)
            {
                success = _proxyCallback.GetPrecedingTime(ref precedingTime, ref unit, ref decimalPlaces);
            }

            return success;
        }

        /// <summary>
        /// Gets the total time.
        /// </summary>
        /// <param name="totalTime">The total time.</param>
        /// <param name="unit">The total time unit.</param>
        /// <param name="decimalPlaces">The total time decimal places.</param>
        /// <returns>True if successful, else false.</returns>
        public bool GetTotalTime(ref double totalTime, ref string unit, ref ulong decimalPlaces)
        {
            bool success = false;

            if (_proxyCallback != null)
            {
                success = _proxyCallback.GetTotalTime(ref totalTime, ref unit, ref decimalPlaces);
            }

            return success;
        }

        /// <summary>
        /// Gets the min max total time.
        /// </summary>
        /// <param name="minTime">The minimum time allowed.</param>
        /// <param name="maxTime">The maximum time allowed.</param>
        /// <param name="timeUnit">The time unit.</param>
        /// <returns>True if successful, else false.</returns>
        public bool GetMinMaxTotalTime(ref double minTime, ref double maxTime, ref string timeUnit)
        {
            bool success = false;

            if (_proxyCallback != null)
            {
                success = _proxyCallback.GetMinMaxTotalTime(ref minTime, ref maxTime, ref timeUnit);
            }

            return success;
        }

        /// <summary>
        /// Sets the total time.
        /// </summary>
        /// <remarks>
        /// The preceding time will be set respecting the ratio.
        /// </remarks>
        /// <param name="totalTime">The total time value.</param>
        /// <returns>True if successful, else false.</returns>
        public bool SetTotalTime(double totalTime)
        {
            // The adjustment of the preceding time according to the ratio happens on the native
            // side. This wrapper only forwards the call.
            bool success = false;

            if (_proxyCallback != null)
            {
                success = _proxyCallback.SetTotalTime(totalTime);
            }

            return success;
        }

        #region IInteropCallbackInit Members

        /// <summary>
        /// Init the <see cref="IRecorderBufferProxyCallback"/> interface.
        /// </summary>
        /// <param name="callback">The callback interface.</param>
        /// <returns>True if successful, false if failed.</returns>
        public virtual bool InitCallbackInterface(IInteropCallback callback)
        {
            bool success = false;

            IRecorderBufferProxyCallback proxyCallback =
                callback as IRecorderBufferProxyCallback;
            if (proxyCallback != null)
            {
                _proxyCallback = proxyCallback;
                success = true;
            }

            return success;
        }

        /// <summary>
        /// Resets the <see cref="IRecorderBufferProxyCallback"/> interface.
        /// </summary>
        public void ResetCallbackInterface()
        {
            _proxyCallback = null;
        }

        /// <summary>
        /// Returns the <see cref="IRecorderBufferProxyCallback"/> interface.
        /// </summary>
        /// <returns>The <see cref="IRecorderBufferProxyCallback"/> interface.</returns>
        public IInteropCallback GetCallbackInterface()
        {
            return _proxyCallback as IInteropCallback;
        }

        #endregion

        #endregion
    }
}
