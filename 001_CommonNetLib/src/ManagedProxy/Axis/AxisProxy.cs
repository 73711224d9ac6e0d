using System;
using System.Collections.Generic;
using CommonNetLib.Common;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Interfaces;
using CommonNetLib.InteropFramework.Interfaces;
using CommonNetLib.ManagedProxy.Axis.Definitions;
using CommonNetLib.ManagedProxy.Axis.Infos.DeviceInfos;
using CommonNetLib.ManagedProxy.Axis.Interfaces;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.ParameterDictionary;
using CommonNetLib.ManagedProxy.Controller;
using CommonNetLib.ManagedProxy.DataRecorderManager;
using CommonNetLib.ManagedProxy.OptionsManager;
using CommonNetLib.ManagedProxy.ParameterFilterManager;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager.Classes;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager.Definitions;
using CommonNetLib.ManagedProxy.RegulationTuningManager;
using CommonNetLib.ManagedProxy.StatusManager;
using CommonNetLib.ManagedProxy.StatusManager.Definitions;
using CommonNetLib.ManagedProxy.StatusManager.Events;
using CommonNetLib.ManagedProxy.UserLevelManager;
using CommonNetLib.ManagedProxy.UserLevelManager.Events;

namespace CommonNetLib.ManagedProxy.Axis
{
    /// <summary>
    /// Proxy for one axis of a controller, built like <see cref="ControllerProxy"/>: motion and
    /// device calls go to the callback, parameters to the connection manager, filters, options and
    /// user levels to their managers. The host hands over the managers with the Init* methods.
    /// Every member falls back to false, null, an empty string or a default status while its
    /// collaborator is missing.
    /// </summary>
    public class AxisProxy : IInteropCallbackInit
    {
        private IAxisProxyCallback _proxyCallback;
        private IAxisInfo _axisInfo;
        private AxisStatusManagerProxy _statusManager;
        private RegulationTuningManagerProxy _regulationTuningManager;
        private DataRecorderManagerProxy _dataRecorderManager;
        private InputsOutputsProxy _inputsOutputs;
        private OptionsProviderProxy _optionsProvider;
        private ParameterFilterManagerProxy _parameterFilterManager;
        private UserLevelManagerProxy _userLevelManager;
        private ParameterViewConnectionManagerProxy _parameterViewConnectionManager;
        private ParameterDictionaryProxy _parameterDictionary;
        private ParameterFilterProxy _parameterFilter;
        private ParameterFilterProxy _startupFilter;
        /// <summary>
        /// Connect and disconnect calls may come from the view and from the host's event thread.
        /// </summary>
        private readonly object _parameterViewConnectionLock = new object();

        #region Properties

        /// <summary>
        /// The controller this axis belongs to; set by <see cref="ControllerProxy.LoadControllerTopology"/>.
        /// </summary>
        public ControllerProxy Controller { get; set; }

        /// <summary>
        /// Empty when there is no callback or GetLabel fails.
        /// </summary>
        public string Label
        {
            get
            {
                var label = string.Empty;
                var stringRef = string.Empty;
                if (_proxyCallback != null && _proxyCallback.GetLabel(ref stringRef))
                    label = stringRef;
                return label;
            }
        }

        public ushort AxisId => _proxyCallback != null ? _proxyCallback.GetAxisId() : (ushort)0;

        /// <summary>
        /// Created on first access from the axis id and the controller's device name.
        /// </summary>
        public IAxisInfo AxisInfo =>
            _axisInfo ?? (_axisInfo = new DeviceAxisInfo(AxisId, Controller?.DeviceName ?? string.Empty));

        /// <summary>
        /// Disconnected until a status manager has been set.
        /// </summary>
        public CommunicationStatus CommunicationStatus =>
            _statusManager != null ? _statusManager.CommunicationStatus : CommunicationStatus.Disconnected;

        /// <summary>
        /// Unknown until a status manager has been set.
        /// </summary>
        public Cia402Status Cia402Status =>
            _statusManager != null ? _statusManager.Cia402Status : Cia402Status.Unknown;

        public AxisStatusManagerProxy StatusManager => _statusManager;

        public RegulationTuningManagerProxy RegulationTuningManager => _regulationTuningManager;

        public DataRecorderManagerProxy DataRecorderManager => _dataRecorderManager;

        public InputsOutputsProxy InputsOutputs => _inputsOutputs;

        public ParameterViewConnectionManagerProxy ConnectionManager => _parameterViewConnectionManager;

        public ParameterFilterProxy ParameterFilter => _parameterFilter;

        /// <summary>
        /// The filter the startup wizard applies to its own dictionary.
        /// </summary>
        public ParameterFilterProxy StartupFilter => _startupFilter;

        /// <summary>
        /// Null, not empty, until the dictionary has been loaded.
        /// </summary>
        public IEnumerable<ParameterEntryBaseProxy> ParameterEntryBaseItems => _parameterDictionary?.ParameterEntryBaseItems;

        /// <summary>
        /// Null, not empty, until the dictionary has been loaded.
        /// </summary>
        public IEnumerable<ParameterEntryProxy> ParameterEntryItems => _parameterDictionary?.ParameterEntryItems;

        #endregion

        #region IInteropCallbackInit implementation

        public bool InitCallbackInterface(IInteropCallback callback)
        {
            bool initialized = false;
            var proxyCallback = callback as IAxisProxyCallback;
            if (proxyCallback != null)
            {
                _proxyCallback = proxyCallback;
                initialized = true;
            }
            return initialized;
        }

        public void ResetCallbackInterface()
        {
            _proxyCallback = null;
        }

        public IInteropCallback GetCallbackInterface()
        {
            return _proxyCallback as IInteropCallback;
        }

        #endregion

        #region Events

        public event EventHandler<LabelChangedEventArgs> LabelChanged;

        /// <summary>
        /// Relays the status manager's CommunicationStatusChanged with this axis as sender.
        /// </summary>
        public event EventHandler<CommunicationStatusChangedEventArgs> CommunicationStateChanged;

        /// <summary>
        /// Relays the status manager's Cia402StatusChanged with this axis as sender.
        /// </summary>
        public event EventHandler<Cia402StatusChangedEventArgs> Cia402StateChanged;

        /// <summary>
        /// Relays the user level manager's ParameterFilterChanged with this axis as sender.
        /// </summary>
        public event EventHandler<ParameterFilterChangedEventArgs> ParameterFilterChanged;

        /// <summary>
        /// Raised by <see cref="OnUserLevelChanged"/>, which the controller calls for each axis.
        /// </summary>
        public event EventHandler<UserLevelChangedEventArgs> UserLevelChanged;

        /// <summary>
        /// Called by the host when the user renamed the axis.
        /// </summary>
        public virtual void OnLabelChanged(string label)
        {
            LabelChanged?.Invoke(this, new LabelChangedEventArgs(label));
        }

        public virtual void OnUserLevelChanged(UserLevelChangedEventArgs e)
        {
            UserLevelChanged?.Invoke(this, e);
        }

        private void HandleCommunicationStatusEvent(object sender, CommunicationStatusChangedEventArgs e)
        {
            CommunicationStateChanged?.Invoke(this, e);
        }

        private void HandleCia402StatusEvent(object sender, Cia402StatusChangedEventArgs e)
        {
            Cia402StateChanged?.Invoke(this, e);
        }

        private void HandleParameterFilterChanged(object sender, ParameterFilterChangedEventArgs e)
        {
            ParameterFilterChanged?.Invoke(this, e);
        }

        #endregion

        #region Init methods (called by the host)

        public bool InitParameterViewConnectionManager(ParameterViewConnectionManagerProxy parameterViewConnectionManager)
        {
            _parameterViewConnectionManager = parameterViewConnectionManager;
            return true;
        }

        public bool InitOptionsProvider(OptionsProviderProxy optionsProvider)
        {
            _optionsProvider = optionsProvider;
            return true;
        }

        public bool InitParameterFilterManager(ParameterFilterManagerProxy parameterFilterManager)
        {
            _parameterFilterManager = parameterFilterManager;
            return true;
        }

        /// <summary>
        /// The filter applied again by SetDefaultParameterFilter each time the dictionary is loaded.
        /// </summary>
        public bool InitParameterFilter(ParameterFilterProxy parameterFilter)
        {
            _parameterFilter = parameterFilter;
            return true;
        }

        public bool InitStartupFilter(ParameterFilterProxy startupFilter)
        {
            _startupFilter = startupFilter;
            return true;
        }

        public bool InitRegulationTuningManager(RegulationTuningManagerProxy regulationTuningManager)
        {
            _regulationTuningManager = regulationTuningManager;
            return true;
        }

        public bool InitDataRecorderManager(DataRecorderManagerProxy dataRecorderManager)
        {
            _dataRecorderManager = dataRecorderManager;
            return true;
        }

        public bool InitInputsOutputs(InputsOutputsProxy inputsOutputs)
        {
            _inputsOutputs = inputsOutputs;
            return true;
        }

        /// <summary>
        /// A null manager is rejected and the current one kept.
        /// </summary>
        public bool InitStatusManager(AxisStatusManagerProxy statusManager)
        {
            var retVal = false;
            if (statusManager != null)
            {
                _statusManager = statusManager;
                _statusManager.CommunicationStatusChanged += HandleCommunicationStatusEvent;
                _statusManager.Cia402StatusChanged += HandleCia402StatusEvent;
                retVal = true;
            }
            return retVal;
        }

        /// <summary>
        /// A null manager is rejected and the current one kept.
        /// </summary>
        public bool InitUserLevelManager(UserLevelManagerProxy userLevelManager)
        {
            var retVal = false;
            if (userLevelManager != null)
            {
                _userLevelManager = userLevelManager;
                _userLevelManager.ParameterFilterChanged += HandleParameterFilterChanged;
                retVal = true;
            }
            return retVal;
        }

        #endregion

        #region Parameter dictionary and parameters

        /// <summary>
        /// Releases the axis dictionary, creates a new one and applies the default filter to it.
        /// </summary>
        public bool LoadParameterDictionary()
        {
            bool retVal = ReleaseAxisParameterDictionary();
            if (retVal)
            {
                retVal = false;
                if (_parameterViewConnectionManager != null)
                {
                    _parameterDictionary = _parameterViewConnectionManager.CreateParameterDictionary();
                    retVal = SetDefaultParameterFilter();
                }
            }
            return retVal;
        }

        /// <summary>
        /// No dictionary counts as released; a failed delete keeps the dictionary for a later try.
        /// </summary>
        public bool ReleaseAxisParameterDictionary()
        {
            bool retVal = false;
            if (_parameterViewConnectionManager != null)
            {
                if (_parameterDictionary == null)
                    retVal = true;
                else if (_parameterViewConnectionManager.DeleteParameterDictionary(_parameterDictionary))
                {
                    _parameterDictionary = null;
                    retVal = true;
                }
            }
            return retVal;
        }

        /// <summary>
        /// A dictionary of its own for the caller (the wizards), released with ReleaseParameterDictionary.
        /// </summary>
        public ParameterDictionaryProxy CreateParameterDictionary()
        {
            return _parameterViewConnectionManager?.CreateParameterDictionary();
        }

        public bool ReleaseParameterDictionary(ParameterDictionaryProxy parameterDictionary)
        {
            return _parameterViewConnectionManager != null && _parameterViewConnectionManager.DeleteParameterDictionary(parameterDictionary);
        }

        public ParameterEntryProxy CreateParameter(ushort index, byte subIndex)
        {
            return _parameterViewConnectionManager?.CreateParameter(index, subIndex);
        }

        public bool DeleteParameter(ParameterEntryProxy parameter)
        {
            return _parameterViewConnectionManager != null && _parameterViewConnectionManager.DeleteParameter(parameter);
        }

        /// <summary>
        /// Null when no dictionary is loaded or the entry is not in it.
        /// </summary>
        public ParameterEntryProxy SearchParameter(ushort index, byte subIndex)
        {
            return _parameterDictionary?.SearchParameter(index, subIndex);
        }

        public bool ReadParameter(ParameterEntryProxy parameter, ReadAccessMode accessMode = ReadAccessMode.Online)
        {
            return _parameterViewConnectionManager != null && _parameterViewConnectionManager.ReadParameter(parameter, accessMode);
        }

        /// <summary>
        /// A struct variable is read through the entry that holds it, found in the axis dictionary
        /// by its index and subindex.
        /// </summary>
        public bool ReadParameter(IParameterModel parameter, ReadAccessMode accessMode)
        {
            var entry = parameter as ParameterEntryProxy;
            if (entry == null && parameter != null)
                entry = SearchParameter(parameter.Index, parameter.SubIndex);
            return entry != null && ReadParameter(entry, accessMode);
        }

        public bool ReadParameters(List<ParameterEntryProxy> parameters, ReadAccessMode accessMode)
        {
            return _parameterViewConnectionManager != null && _parameterViewConnectionManager.ReadParameters(parameters, accessMode);
        }

        public bool WriteParameter(ParameterEntryProxy parameter, WriteAccessMode accessMode)
        {
            return _parameterViewConnectionManager != null && _parameterViewConnectionManager.WriteParameter(parameter, accessMode);
        }

        public bool SaveAllParameters(bool showMsg, bool checkState)
        {
            return _proxyCallback != null && _proxyCallback.SaveAllParameters(showMsg, checkState);
        }

        #endregion

        #region Parameter view connections

        public bool ConnectParameter(ushort index, byte subIndex, out ViewConnectedParameterProxy connectedParameter)
        {
            connectedParameter = null;
            lock (_parameterViewConnectionLock)
                return _parameterViewConnectionManager != null && _parameterViewConnectionManager.ConnectParameter(index, subIndex, out connectedParameter);
        }

        public bool DisconnectParameter(ViewConnectedParameterProxy connectedParameter)
        {
            lock (_parameterViewConnectionLock)
                return _parameterViewConnectionManager != null && _parameterViewConnectionManager.DisconnectParameter(connectedParameter);
        }

        public bool ConnectStructVariable(ViewConnectedParameterProxy connectedParameter, ParameterStructVariableProxy structVariable, out ViewConnectedStructVariableProxy connectedStructVariable)
        {
            connectedStructVariable = null;
            lock (_parameterViewConnectionLock)
                return _parameterViewConnectionManager != null && _parameterViewConnectionManager.ConnectStructVariable(connectedParameter, structVariable, out connectedStructVariable);
        }

        public bool ConnectStructVariable(ViewConnectedParameterProxy connectedParameter, string variableUniqueId, out ViewConnectedStructVariableProxy connectedStructVariable)
        {
            connectedStructVariable = null;
            lock (_parameterViewConnectionLock)
                return _parameterViewConnectionManager != null && _parameterViewConnectionManager.ConnectStructVariable(connectedParameter, variableUniqueId, out connectedStructVariable);
        }

        public bool DisconnectStructVariable(ViewConnectedStructVariableProxy connectedStructVariable)
        {
            lock (_parameterViewConnectionLock)
                return _parameterViewConnectionManager != null && _parameterViewConnectionManager.DisconnectStructVariable(connectedStructVariable);
        }

        /// <summary>
        /// Called by the controller when it releases all connections.
        /// </summary>
        public bool ReleaseParameterConnections()
        {
            return _parameterViewConnectionManager != null && _parameterViewConnectionManager.DisconnectAllParameters();
        }

        #endregion

        #region Parameter filters

        /// <summary>
        /// Null while no user level manager is set.
        /// </summary>
        public ParameterFilterProxy CreateParameterFilter(int functionId, string functionData)
        {
            return _userLevelManager?.CreateParameterFilter(functionId, functionData);
        }

        public bool SetDefaultParameterFilter()
        {
            return SetParameterFilter(_parameterFilter);
        }

        public bool SetParameterFilter(ParameterFilterProxy parameterFilter)
        {
            return _parameterDictionary != null && _parameterDictionary.SetParameterFilter(parameterFilter, false);
        }

        /// <summary>
        /// Handle 0 of the axis dictionary holds the user level filter; a filter already there is
        /// reset first.
        /// </summary>
        public bool SetUserLevelFilter(ParameterFilterProxy userLevelFilter)
        {
            var retVal = false;
            if (_parameterDictionary != null)
            {
                ParameterFilterProxy activeUserLevelFilter = null;
                if (_parameterDictionary.GetParameterFilter(0, ref activeUserLevelFilter) && activeUserLevelFilter != null)
                    _parameterDictionary.ResetParameterFilter(0);
                retVal = _parameterDictionary.SetParameterFilter(0, userLevelFilter);
            }
            return retVal;
        }

        public bool GetSelectedParameterFilter(ref string selectedFilterName)
        {
            return _parameterFilterManager != null && _parameterFilterManager.GetSelectedParameterFilter(ref selectedFilterName);
        }

        public bool SetSelectedParameterFilter(string filterName)
        {
            return _parameterFilterManager != null && _parameterFilterManager.SetSelectedParameterFilter(filterName);
        }

        public bool DefineParameterFilter(ref string filterName)
        {
            return _parameterFilterManager != null && _parameterFilterManager.DefineParameterFilter(ref filterName);
        }

        public bool GetParameterFilter(string filterName, out ParameterFilterProxy parameterFilterProxy)
        {
            parameterFilterProxy = null;
            return _parameterFilterManager != null && _parameterFilterManager.GetParameterFilter(filterName, ref parameterFilterProxy);
        }

        /// <summary>
        /// Fetches every named filter; stops at the first that cannot be fetched and returns false,
        /// keeping the ones already in the list.
        /// </summary>
        public bool GetParameterFilters(out List<ParameterFilterProxy> parameterFilterProxies)
        {
            var names = new List<string>();
            parameterFilterProxies = new List<ParameterFilterProxy>();
            var retVal = _parameterFilterManager != null && _parameterFilterManager.GetParameterFilterNames(names);
            if (retVal)
            {
                foreach (var name in names)
                {
                    var parameterFilter = new ParameterFilterProxy();
                    if (!_parameterFilterManager.GetParameterFilter(name, ref parameterFilter))
                    {
                        retVal = false;
                        break;
                    }
                    parameterFilterProxies.Add(parameterFilter);
                }
            }
            return retVal;
        }

        #endregion

        #region Options

        public bool GetOptionValue(string group, string name, ref bool value)
        {
            return _optionsProvider != null && _optionsProvider.GetOptionValue(group, name, ref value);
        }

        public bool SetOptionValue(string group, string name, bool value)
        {
            return _optionsProvider != null && _optionsProvider.SetOptionValue(group, name, value);
        }

        #endregion

        #region Device objects created by the callback

        public ConnectorsProxy CreateConnectors() => _proxyCallback?.CreateConnectors();

        public bool ReleaseConnectors(ConnectorsProxy connectors) => _proxyCallback != null && _proxyCallback.DeleteConnectors(connectors);

        public ParameterUnitsProxy CreateUnits() => _proxyCallback?.CreateUnits();

        public bool ReleaseUnits(ParameterUnitsProxy units) => _proxyCallback != null && _proxyCallback.DeleteUnits(units);

        public InputsOutputsProxy CreateInputsOutputs() => _proxyCallback?.CreateInputsOutputs();

        public bool ReleaseInputsOutputs(InputsOutputsProxy inputsOutputs) => _proxyCallback != null && _proxyCallback.DeleteInputsOutputs(inputsOutputs);

        #endregion

        #region Device state, operation mode and motion

        public bool ClearDevice() => _proxyCallback != null && _proxyCallback.ClearDevice();

        public bool SetDeviceState(Cia402DeviceState state) => _proxyCallback != null && _proxyCallback.SetDeviceState(state);

        /// <summary>
        /// Without a callback the state is left as passed in.
        /// </summary>
        public bool GetDeviceState(ref Cia402DeviceState state) => _proxyCallback != null && _proxyCallback.GetDeviceState(ref state);

        public bool SetOperationMode(Cia402OperationMode operationMode) => _proxyCallback != null && _proxyCallback.SetOperationMode(operationMode);

        public bool GetOperationMode(ref Cia402OperationMode operationMode) => _proxyCallback != null && _proxyCallback.GetOperationMode(ref operationMode);

        public bool FindHome(Cia402HomingMethod method) => _proxyCallback != null && _proxyCallback.FindHome(method);

        public bool StopHoming() => _proxyCallback != null && _proxyCallback.StopHoming();

        public bool MoveToPosition(int targetPosition, bool absolute, bool immediately) =>
            _proxyCallback != null && _proxyCallback.MoveToPosition(targetPosition, absolute, immediately);

        public bool HaltPositionMovement() => _proxyCallback != null && _proxyCallback.HaltPositionMovement();

        public bool MoveWithVelocity(int targetVelocity) => _proxyCallback != null && _proxyCallback.MoveWithVelocity(targetVelocity);

        public bool HaltVelocityMovement() => _proxyCallback != null && _proxyCallback.HaltVelocityMovement();

        #endregion
    }
}
