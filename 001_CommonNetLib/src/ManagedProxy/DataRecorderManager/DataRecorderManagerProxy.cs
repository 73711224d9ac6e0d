namespace CommonNetLib.ManagedProxy.DataRecorderManager
{
    using System;
    using System.Collections.Generic;
    using CommonNetLib.Common;
    using CommonNetLib.InteropFramework.Interfaces;
    using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile;
    using CommonNetLib.ManagedProxy.DataRecorderManager.Configuration;
    using CommonNetLib.ManagedProxy.DataRecorderManager.Definitions;
    using CommonNetLib.ManagedProxy.DataRecorderManager.Events;
    using CommonNetLib.ManagedProxy.DataRecorderManager.Interfaces;
    using CommonNetLib.ManagedProxy.DataRecorderManager.Recorder.ChannelSamples;
    using CommonNetLib.ManagedProxy.ParameterViewConnectionManager;

    /// <summary>
    /// Data recorder manager proxy.
    /// </summary>
    public class DataRecorderManagerProxy : IInteropCallbackInit
    {
        #region Enumerations

        /// <summary>
        /// Data recorder status.
        /// </summary>
        public enum DataRecorderControlState
        {
            /// <summary>
            /// Undefined
            /// </summary>
            Undefined = -1,

            /// <summary>
            /// Data recording stopped
            /// </summary>
            Stopped = 0,

            /// <summary>
            /// Data recorder triggered but still tunbing cycles
            /// </summary>
            Triggered = 1,

            /// <summary>
            /// Data recorder running (acquiring data)
            /// </summary>
            Running = 2
        }

        /// <summary>
        /// Result codes reported by CSV export, either returned from ExportRecorderDataToCsvFile or
        /// carried by the ConfigurationExported event. Raw integers from the callback are cast
        /// straight to this type, so an unknown code becomes an unnamed enum value instead of
        /// raising an error.
        /// </summary>
        public enum DataRecorderExportError
        {
            /// <summary>
            /// Undefined
            /// </summary>
            Undefined = -1,

            /// <summary>
            /// Export succeeded
            /// </summary>
            Succeeded = 0,

            /// <summary>
            /// Export failed because of any unknown error conditions
            /// </summary>
            UnknownError = 1,

            /// <summary>
            /// Export failed because file to write is in use
            /// </summary>
            FileInUse = 2,

            /// <summary>
            /// Export aborted, because an internal error occured
            /// </summary>
            ExportAborted = 3
        }

        /// <summary>
        /// Result codes reported by CSV import. Raw integers from the callback are cast straight to
        /// this type without range checking, in the same way as the export codes.
        /// </summary>
        public enum DataRecorderImportError
        {
            /// <summary>
            /// Undefined
            /// </summary>
            Undefined = -1,

            /// <summary>
            /// Import succeeded
            /// </summary>
            Succeeded = 0,

            /// <summary>
            /// Import failed because of any unknown error conditions
            /// </summary>
            UnknownError = 1,

            /// <summary>
            /// Import failed because file is in use
            /// </summary>
            FileInUse = 2,

            /// <summary>
            /// Import aborted, because an internal error occured
            /// </summary>
            ImportAborted = 3,

            /// <summary>
            /// File corrupt
            /// </summary>
            FileCorrupt = 4
        }


        /// <summary>
        /// Lifecycle state of the manager. ResendReadyEvent treats Ready as the one state worth
        /// repeating to late subscribers.
        /// </summary>
        public enum DataRecorderManagerState
        {
            /// <summary>
            /// Undefined
            /// </summary>
            Undefined = -1,

            /// <summary>
            /// Waiting for initial enabling.
            /// </summary>
            WaitForInit = 0,

            /// <summary>
            /// Ready - waiting for offline or online.
            /// </summary>
            Ready = 1,

            /// <summary>
            /// Offline, recording not allowed, configurations not updated.
            /// </summary>
            Offline = 2,

            /// <summary>
            /// Online, recording allowed, configurations updated.
            /// </summary>
            Online = 3
        }

        #endregion Enumerations

        #region Private fields

        /// <summary>
        /// Null until InitCallbackInterface runs, and null again after ResetCallbackInterface.
        /// While it is null, every operation returns false or its default value without raising an
        /// error.
        /// </summary>
        private IDataRecorderManagerProxyCallback _proxyCallback;

        /// <summary>
        /// Handed to every configuration this class returns, saves, creates, loads or inserts. It
        /// may still be null if InitConnectionManager has not been called yet.
        /// </summary>
        private ParameterViewConnectionManagerProxy _connectionManager;

        /// <summary>
        /// Handed to configurations together with the connection manager. Setting it through
        /// InitParameterDictionary also repeats the Ready event.
        /// </summary>
        private ParameterDictionaryProxy _parameterDictionary;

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

            var proxyCallback = callback as IDataRecorderManagerProxyCallback;
            if (proxyCallback != null)
            {
                _proxyCallback = proxyCallback;
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Resend last manager state event if data center ready.
        /// </summary>
        private void ResendReadyEvent()
        {
            // The state is read only when the callback exists. Otherwise it stays Undefined and no
            // event is raised.
            DataRecorderManagerState managerState;
            GetManagerState(out managerState);
            if (managerState == DataRecorderManagerState.Ready)
            {
                var handlers = this.ManagerStateChange;
                if (handlers != null)
                {
                    // The event reports both the old and the new state as Ready. Listeners that
                    // subscribed after the real transition still see Ready this way.
                    handlers(this, new DataRecorderManagerStateChangedEventArgs(managerState,
                                                                                DataRecorderManagerState.Ready));
                }
            }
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

        #region Events

        /// <summary>
        /// Publishes a message that the state of the data recorder was changed.
        /// </summary>
        public event EventHandler<DataRecorderManagerStateChangedEventArgs> ManagerStateChange;

        /// <summary>
        /// Publishes a message that the control state of the data recorder was changed (running, stopped,...).
        /// </summary>
        public event EventHandler<DataRecorderControlStateChangedEventArgs> ControlStateChange;
        
        /// <summary>
        /// Publishes a message that the sample and hold state was changed.
        /// </summary>
        public event EventHandler<DataRecorderSampleAndHoldStateChangedEventArgs> SampleAndHoldChange;

        /// <summary>
        /// Publish a message that new data were recorded.
        /// </summary>
        public event EventHandler<GenericEventArgs<string>> NewSamples;

        /// <summary>
        /// Publish a message that a configuration was added.
        /// </summary>
        public event EventHandler<GenericEventArgs<string>> ConfigurationAdded;

        /// <summary>
        /// Raised with the unique id of a configuration whose content changed.
        /// </summary>
        public event EventHandler<GenericEventArgs<string>> ConfigurationChanged;

        /// <summary>
        /// Raised with the unique id of the configuration that became active.
        /// </summary>
        public event EventHandler<GenericEventArgs<string>> ConfigurationActivated;


        /// <summary>
        /// Raised when an export finishes. It carries the file name, the configuration id and the
        /// result code.
        /// </summary>
        public event EventHandler<GenericEventArgs<DataRecorderExportErrorEventArgs>> ConfigurationExported;


        /// <summary>
        /// Raised when an import finishes. It carries the file name, the configuration id and the
        /// result code.
        /// </summary>
        public event EventHandler<GenericEventArgs<DataRecorderImportErrorEventArgs>> ConfigurationImported;
        
        #endregion Events

        #region Public properties

        /// <summary>
        /// Gets or sets the sample and hold state.
        /// </summary>
        /// <value>Sample and hold state.</value>
        public bool UseSampleHold
        {
            get
            {
                var result = false;
                var status = false;

                // Returns false when there is no callback or the query fails. A failed query
                // therefore cannot be told apart from the hold being off.
                if (_proxyCallback != null && _proxyCallback.GetSampleAndHoldState(ref status))
                {
                    result = status;
                }

                return result;
            }
            set
            {
                var state = value;

                // Without a callback the new value is dropped silently. The setter has no way to
                // report whether the set failed.
                if (_proxyCallback != null)
                {
                    _proxyCallback.SetSampleAndHoldState(state);
                }
            }
        }

        #endregion Public properties

        #region Public Methods

        /// <summary>
        /// Stores the connection manager that later configurations receive. A null argument is
        /// rejected and leaves any earlier value unchanged.
        /// </summary>
        public bool InitConnectionManager(ParameterViewConnectionManagerProxy connectionManager)
        {
            var result = false;

            if (connectionManager != null)
            {
                _connectionManager = connectionManager;
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Stores the dictionary and then repeats the Ready event. Listeners waiting for the
        /// dictionary can then start work if the manager is already Ready. A null argument returns
        /// false and no event is raised.
        /// </summary>
        public bool InitParameterDictionary(ParameterDictionaryProxy parameterDictionary)
        {
            var result = false;

            if (parameterDictionary != null)
            {
                _parameterDictionary = parameterDictionary;
                ResendReadyEvent();
                result = true;
            }

            return result;
        }


        /// <summary>
        /// Fills the list the caller passes in. Because the list is passed by ref, the callback may
        /// also replace it.
        /// </summary>
        public bool GetConfigurationParameters(ref List<CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.ParameterDictionary.ParameterEntryProxy> parametersList)
        {
            var result = false;

            if (_proxyCallback != null)
            {
                result = this._proxyCallback.GetConfigurationParameters(ref parametersList);
            }

            return result;
        }

        /// <summary>
        /// Starts the data acquisition.
        /// </summary>
        /// <param name="mode">Acquisition mode.</param>
        /// <returns>Returns true if acquisition could be started.</returns>
        public bool Start(DataRecorderAcquisitionMode mode)
        {
            var result = false;

            // The mode travels to the callback as its integer value.
            if (_proxyCallback != null && _proxyCallback.Start((int)mode))
            {
                result = true;
            }

            return result;
        }


        /// <summary>
        /// Stops the data acquisition.
        /// </summary>
        /// <returns>Returns true if acquisition could be stopped.</returns>
        public bool Stop()
        {
            var result = false;

            if (_proxyCallback != null && _proxyCallback.Stop())
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Asks the recorder to trigger now, without waiting for its trigger condition. Returns
        /// false when there is no callback or the request is refused.
        /// </summary>
        public bool ForceTrigger()
        {
            var result = false;

            if (_proxyCallback != null && _proxyCallback.ForceTrigger())
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Gets the time inhibit value.
        /// </summary>
        /// <param name="inhibitTime">Time inhibit value.</param>
        /// <returns>Returns true if time inhibit value could be obtained.</returns>
        public bool GetInhibitTime(out uint inhibitTime)
        {
            var result = false;

            // Set to 0 up front so the out value is defined even when there is no callback.
            inhibitTime = 0;

            if (_proxyCallback != null && _proxyCallback.GetInhibitTime(out inhibitTime))
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Sets the time inhibit value.
        /// </summary>
        /// <param name="inhibitTime">Time inhibit value.</param>
        /// <returns>Returns true if time inhibit value could be set.</returns>
        public bool SetInhibitTime(uint inhibitTime)
        {
            var result = false;

            if (_proxyCallback != null && _proxyCallback.SetInhibitTime(inhibitTime))
            {
                result = true;
            }

            return result;
        }


        /// <summary>
        /// Gets the manager state.
        /// </summary>
        /// <param name="state">Manager state.</param>
        /// <returns>Returns true, if manager state could be obtained.</returns>
        public bool GetManagerState(out DataRecorderManagerState state)
        {
            var result = false;

            state = DataRecorderManagerState.Undefined;

            int managerState;
            if (_proxyCallback != null && _proxyCallback.GetManagerState(out managerState))
            {
                // The cast does not validate the value. An integer with no enum name passes
                // through unchanged.
                state = (DataRecorderManagerState)managerState;
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Gets the current control state.
        /// </summary>
        /// <param name="status">Control status.</param>
        /// <returns>Returns true, if control status could be obtained.</returns>
        public bool GetControlState(out DataRecorderControlState status)
        {
            var result = false;

            status = DataRecorderControlState.Undefined;
            int controlStatus;

            if (_proxyCallback != null && _proxyCallback.GetControlState(out controlStatus))
            {
                // The cast does not check whether the integer matches a named control state.
                status = (DataRecorderControlState)controlStatus;
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Gets the samples.
        /// </summary>
        /// <param name="samples">Samples.</param>
        /// <returns>Returns true, if samples could be obtained.</returns>
        private bool GetSamples(List<DataRecorderChannelSamplesProxy> samples)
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
        public bool GetSamples(out List<DataRecorderChannelSamples> samples)
        {
            var samplesProxyItems = new List<DataRecorderChannelSamplesProxy>();
            samples = new List<DataRecorderChannelSamples>();
            // The callback fills this list with proxy objects. Each proxy is converted to a plain
            // object before the native samples are released.
            var result = GetSamples(samplesProxyItems);

            if (result)
            {
                foreach (var samplesProxy in samplesProxyItems)
                {
                    samples.Add((DataRecorderChannelSamples)samplesProxy);
                }

                // The samples are released only after every proxy has been copied, because a
                // conversion reads through the proxy. The method's result becomes the result of
                // the release, so a failed release reports false even though the list is already
                // filled.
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

        /// <summary>
        /// Fills the caller's list and then wires each entry to the connection manager and the
        /// dictionary. This wiring happens even when the fetch fails, so it covers any entries
        /// already in the list.
        /// </summary>
        public bool GetRecorderConfigurations(List<DataRecorderConfigurationProxy> configurations)
        {
            var result = false;

            if (_proxyCallback != null)
            {
                if (_proxyCallback.GetRecorderConfigurations(configurations))
                {
                    result = true;
                }

                // Initializes the Connection Manager.
                foreach (var configuration in configurations)
                {
                    configuration.InitConnectionManager(_connectionManager);
                    configuration.InitParameterDictionary(_parameterDictionary);
                }
            }

            return result;
        }

        public bool SaveRecorderConfiguration(DataRecorderConfigurationProxy configuration)
        {
            var result = false;

            if (_proxyCallback != null)
            {
                // Wired before saving so the callback receives a fully set up configuration. A
                // null configuration throws here.
                configuration.InitConnectionManager(_connectionManager);
                configuration.InitParameterDictionary(_parameterDictionary);

                if (_proxyCallback.SaveRecorderConfiguration(configuration))
                {
                    result = true;
                }
            }

            return result;
        }

        /// <summary>
        /// Updates only custom data recorder configurations.
        /// </summary>
        /// <param name="configuration"></param>
        /// <returns></returns>
        public bool UpdateCustomRecorderConfiguration(DataRecorderConfigurationProxy configuration)
        {
            var result = false;

            if (_proxyCallback != null)
            {
                // A null configuration, or a predefined one, counts as success and nothing is
                // sent. Only custom configurations reach the callback.
                if (configuration != null && configuration.Predefined == false)
                {
                    configuration.InitConnectionManager(_connectionManager);
                    configuration.InitParameterDictionary(_parameterDictionary);

                    if (_proxyCallback.UpdateCustomRecorderConfiguration(configuration))
                    {
                        result = true;
                    }
                }
                else
                {
                    // nothing to update on predefined configurations
                    result = true;
                }
            }

            return result;
        }

        /// <summary>
        /// The equality result comes back in the ref flag. The return value only says whether the
        /// comparison could run.
        /// </summary>
        public bool CompareRecorderConfigurations(DataRecorderConfigurationProxy configuration1,
                                                  DataRecorderConfigurationProxy configuration2, ref bool equal)
        {
            var result = false;

            if (_proxyCallback != null && _proxyCallback.CompareRecorderConfigurations(configuration1, configuration2, ref equal))
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Checks whether the configuration differs from the one stored under the unique id. The
        /// ref flag holds the answer, and the return value only says whether the check ran.
        /// </summary>
        public bool IsRecorderConfigurationChanged(string uniqueId,
                                                   DataRecorderConfigurationProxy configuration, ref bool changed)
        {
            var result = false;

            if (_proxyCallback != null && _proxyCallback.IsRecorderConfigurationChanged(uniqueId, configuration, ref changed))
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Wiring happens only after the callback succeeds, because the callback may supply a
        /// different instance through the ref parameter.
        /// </summary>
        public bool CreateRecorderConfiguration(string uniqueId, ref DataRecorderConfigurationProxy configuration)
        {
            var result = false;

            if (_proxyCallback != null && _proxyCallback.CreateRecorderConfiguration(uniqueId, ref configuration))
            {
                configuration.InitConnectionManager(_connectionManager);
                configuration.InitParameterDictionary(_parameterDictionary);
                result = true;
            }

            return result;
        }

        /// <summary>
        /// The instance is wired only after a successful load, since the callback may replace it
        /// through the ref parameter.
        /// </summary>
        public bool LoadRecorderConfiguration(string uniqueId, ref DataRecorderConfigurationProxy configuration)
        {
            var result = false;

            if (_proxyCallback != null && _proxyCallback.LoadRecorderConfiguration(uniqueId, ref configuration))
            {
                configuration.InitConnectionManager(_connectionManager);
                configuration.InitParameterDictionary(_parameterDictionary);
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Wired after a successful fetch, for the same reason as loading.
        /// </summary>
        public bool GetRecorderConfiguration(string uniqueId, ref DataRecorderConfigurationProxy configuration)
        {
            var result = false;

            if (_proxyCallback != null && _proxyCallback.GetRecorderConfiguration(uniqueId, ref configuration))
            {
                configuration.InitConnectionManager(_connectionManager);
                configuration.InitParameterDictionary(_parameterDictionary);
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Unlike saving, this wires the configuration after the insert has succeeded.
        /// </summary>
        public bool InsertRecorderConfiguration(int index, DataRecorderConfigurationProxy configuration)
        {
            var result = false;

            if (_proxyCallback != null && _proxyCallback.InsertRecorderConfiguration(index, configuration))
            {
                configuration.InitConnectionManager(_connectionManager);
                configuration.InitParameterDictionary(_parameterDictionary);
                result = true;
            }

            return result;
        }

        /// <summary>
        /// No wiring is needed because the configuration is being removed.
        /// </summary>
        public bool DeleteRecorderConfiguration(DataRecorderConfigurationProxy configuration)
        {
            var result = false;

            if (_proxyCallback != null && _proxyCallback.DeleteRecorderConfiguration(configuration))
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// error stays Undefined when the call itself fails. It carries a real code only when the
        /// method returns true, and that code may still be a failure such as FileInUse.
        /// </summary>
        public bool ExportRecorderDataToCsvFile(string fileName, DataRecorderConfigurationProxy configuration, out DataRecorderExportError error)
        {
            var result = false;

            error = DataRecorderExportError.Undefined;

            int exportError;
            if (_proxyCallback != null && _proxyCallback.ExportRecorderDataToCsvFile(fileName, configuration, out exportError))
            {
                error = (DataRecorderExportError)exportError;
                result = true;
            }

            return result;
        }

        /// <summary>
        /// error stays Undefined when the call fails. When the method returns true, error can still
        /// be FileCorrupt or another failure code.
        /// </summary>
        public bool ImportRecorderDataFromCsvFile(string fileName, out DataRecorderImportError error)
        {
            var result = false;

            error = DataRecorderImportError.Undefined;

            int importError;
            if (_proxyCallback != null && _proxyCallback.ImportRecorderDataFromCsvFile(fileName, out importError))
            {
                error = (DataRecorderImportError)importError;
                result = true;
            }

            return result;
        }

        #endregion Public Methods

        #region Event triggers

        /// <summary>
        /// Triggers the event for data recorder manager state changes.
        /// </summary>
        /// <param name="oldState">.</param>
        /// <param name="newState">.</param>
        public virtual void OnDataRecorderManagerStateChanged(int oldState, int newState)
        {
            // The handler list is copied to a local before the null check. An unsubscribe between
            // the check and the call then cannot lead to a null invocation.
            var handlers = this.ManagerStateChange;
            if (handlers != null)
            {
                // Raw integers from the native side are cast to the enum without validation.
                handlers(this, new DataRecorderManagerStateChangedEventArgs((DataRecorderManagerState)oldState, (DataRecorderManagerState)newState));
            }
        }

        /// <summary>
        /// Triggers the event for data recorder control state changes.
        /// </summary>
        /// <param name="oldState">.</param>
        /// <param name="newState">.</param>
        public virtual void OnDataRecorderManagerControlStateChanged(int oldState, int newState)
        {
            var handlers = this.ControlStateChange;
            if (handlers != null)
            {
                // Raw integers are cast to the control-state enum without validation.
                handlers(this, new DataRecorderControlStateChangedEventArgs((DataRecorderControlState)oldState, (DataRecorderControlState)newState));
            }
        }

        /// <summary>
        /// Triggers the event for new data recorder samples.
        /// </summary>
        public virtual void OnDataRecorderManagerNewSamplesRecorded(string configurationUniqueId)
        {
            // Passes the unique id of the configuration that recorded the new samples.
            this.OnDataRecorderManagerNewSamplesRecorded(new GenericEventArgs<string>(configurationUniqueId));
        }

        /// <summary>
        /// Triggers the event for new sample and hold changed.
        /// </summary>
        /// <param name="newState">The new state of sample hold.</param>
        public virtual void OnDataRecorderManagerSampleAndHoldChanged(bool newState)
        {
            var handlers = this.SampleAndHoldChange;
            if (handlers != null)
            {
                handlers(this, new DataRecorderSampleAndHoldStateChangedEventArgs(newState));
            }
        }

        /// <summary>
        /// Triggers the event for data recorder configuration addition.
        /// </summary>
        public void OnDataRecorderManagerConfigurationAdded(string uniqueId)
        {
            this.OnDataRecorderManagerConfigurationAdded(new GenericEventArgs<string>(uniqueId));
        }

        /// <summary>
        /// Called from the native side. It wraps the unique id for the ConfigurationActivated
        /// event.
        /// </summary>
        public void OnDataRecorderManagerConfigurationActivated(string uniqueId)
        {
            this.OnDataRecorderManagerConfigurationActivated(new GenericEventArgs<string>(uniqueId));
        }

        /// <summary>
        /// Called from the native side. It wraps the unique id for the ConfigurationChanged event.
        /// </summary>
        public void OnDataRecorderManagerConfigurationChanged(string uniqueId)
        {
            this.OnDataRecorderManagerConfigurationChanged(new GenericEventArgs<string>(uniqueId));
        }

        /// <summary>
        /// Triggers the event for data recorder configuration exporting.
        /// </summary>
        public void OnDataRecorderManagerConfigurationExported(string fileName, string uniqueId,
                                                               int errorCode)
        {
            // The cast does not check the integer. An unknown code reaches listeners as an unnamed
            // enum value.
            var exportError = (DataRecorderExportError)errorCode;
            this.OnDataRecorderManagerConfigurationExported(new GenericEventArgs<DataRecorderExportErrorEventArgs>(new DataRecorderExportErrorEventArgs(fileName, uniqueId, exportError)));
        }

        /// <summary>
        /// Triggers the event for data recorder configuration importing.
        /// </summary>
        public void OnDataRecorderManagerConfigurationImported(string fileName, string uniqueId,
                                                               int errorCode)
        {
            // The import error code is not range checked before the cast.
            var importError = (DataRecorderImportError)errorCode;
            this.OnDataRecorderManagerConfigurationImported(new GenericEventArgs<DataRecorderImportErrorEventArgs>(new DataRecorderImportErrorEventArgs(fileName, uniqueId, importError)));
        }

        /// <summary>
        /// Triggers the event for data recorder new samples.
        /// </summary>
        /// <param name="e">Event arguments.</param> 
        private void OnDataRecorderManagerNewSamplesRecorded(GenericEventArgs<string> e)
        {
            // The delegate is copied first so it cannot become null between the check and the
            // call.
            var handlers = NewSamples;
            if (handlers != null)
            {
                handlers(this, e);
            }
        }

        /// <summary>
        /// Triggers the event for data recorder configuration addition.
        /// </summary>
        /// <param name="e">Event arguments.</param>
        private void OnDataRecorderManagerConfigurationAdded(GenericEventArgs<string> e)
        {
            var handlers = this.ConfigurationAdded;
            if (handlers != null)
            {
                handlers(this, e);
            }
        }



        /// <summary>
        /// Raises ConfigurationActivated through a local copy of the delegate.
        /// </summary>
        private void OnDataRecorderManagerConfigurationActivated(GenericEventArgs<string> e)
        {
            var handlers = this.ConfigurationActivated;
            if (handlers != null)
            {
                handlers(this, e);
            }
        }

        /// <summary>
        /// Raises ConfigurationChanged through a local copy of the delegate.
        /// </summary>
        private void OnDataRecorderManagerConfigurationChanged(GenericEventArgs<string> e)
        {
            var handlers = this.ConfigurationChanged;
            if (handlers != null)
            {
                handlers(this, e);
            }
        }

        /// <summary>
        /// Raises ConfigurationExported through a local copy of the delegate.
        /// </summary>
        private void OnDataRecorderManagerConfigurationExported(GenericEventArgs<DataRecorderExportErrorEventArgs> e)
        {
            var handlers = this.ConfigurationExported;
            if (handlers != null)
            {
                handlers(this, e);
            }
        }

        /// <summary>
        /// Raises ConfigurationImported through a local copy of the delegate.
        /// </summary>
        private void OnDataRecorderManagerConfigurationImported(GenericEventArgs<DataRecorderImportErrorEventArgs> e)
        {
            var handlers = this.ConfigurationImported;
            if (handlers != null)
            {
                handlers(this, e);
            }
        }

        #endregion Event triggers
    }
}
