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
    // External components
    private IAxisProxyCallback _proxyCallback;                                        // axis callback object
    /// <summary>
    /// Created on first access to AxisInfo.
    /// </summary>
    private IAxisInfo _axisInfo;                                                      // axis description

    // internal components
    private AxisStatusManagerProxy _statusManager;                                    // axis state manager
    private RegulationTuningManagerProxy _regulationTuningManager;                    // regulation tuning manager
    private DataRecorderManagerProxy _dataRecorderManager;                            // data recorder manager
    private InputsOutputsProxy _inputsOutputs;                                        // inputs and outputs
    private OptionsProviderProxy _optionsProvider;                                    // options provider
    private ParameterFilterManagerProxy _parameterFilterManager;                      // parameter filter manager
    private UserLevelManagerProxy _userLevelManager;                                  // user level manager
    private ParameterViewConnectionManagerProxy _parameterViewConnectionManager;      // connection manager for the parameter view/model
    private ParameterDictionaryProxy _parameterDictionary;                            // axis parameter dictionary
    private ParameterFilterProxy _parameterFilter;                                    // default parameter filter
    private ParameterFilterProxy _startupFilter;                                      // parameter filter of the startup wizard
    /// <summary>
    /// Connect and disconnect calls may come from the view and from the host's event thread.
    /// </summary>
    private readonly object _parameterViewConnectionLock = new object();


    /// <summary>
    /// The controller this axis belongs to; set by <see cref="ControllerProxy.LoadControllerTopology"/>.
    /// </summary>
    public ControllerProxy Controller { get; set; }

    /// <summary>
    /// Gets the label. Empty when there is no callback or GetLabel fails.
    /// </summary>
    public string Label
    {
      get
      {
        var label = string.Empty;
        var stringRef = string.Empty;
        if (_proxyCallback != null && _proxyCallback.GetLabel(ref stringRef))
        {
          label = stringRef;
        }
        return label;
      }
    }

    /// <summary>
    /// Gets the axis id; 0 without a callback.
    /// </summary>
    public ushort AxisId
    {
      get { return _proxyCallback != null ? _proxyCallback.GetAxisId() : (ushort)0; }
    }

    /// <summary>
    /// Created on first access from the axis id and the controller's device name.
    /// </summary>
    public IAxisInfo AxisInfo
    {
      get { return _axisInfo ?? (_axisInfo = new DeviceAxisInfo(AxisId, Controller?.DeviceName ?? string.Empty)); }
    }

    /// <summary>
    /// Disconnected until a status manager has been set.
    /// </summary>
    public CommunicationStatus CommunicationStatus
    {
      get { return _statusManager != null ? _statusManager.CommunicationStatus : CommunicationStatus.Disconnected; }
    }

    /// <summary>
    /// Unknown until a status manager has been set.
    /// </summary>
    public Cia402Status Cia402Status
    {
      get { return _statusManager != null ? _statusManager.Cia402Status : Cia402Status.Unknown; }
    }

    /// <summary>
    /// Gets the axis state manager.
    /// </summary>
    public AxisStatusManagerProxy StatusManager { get { return _statusManager; } }

    /// <summary>
    /// Gets the regulation tuning manager.
    /// </summary>
    public RegulationTuningManagerProxy RegulationTuningManager { get { return _regulationTuningManager; } }

    /// <summary>
    /// Gets the data recorder manager.
    /// </summary>
    public DataRecorderManagerProxy DataRecorderManager { get { return _dataRecorderManager; } }

    /// <summary>
    /// Gets the inputs and outputs.
    /// </summary>
    public InputsOutputsProxy InputsOutputs { get { return _inputsOutputs; } }

    /// <summary>
    /// Gets the parameter filter in the parameter dictionary
    /// </summary>
    public ParameterFilterProxy ParameterFilter { get { return _parameterFilter; } }

    /// <summary>
    /// The filter the startup wizard applies to its own dictionary.
    /// </summary>
    public ParameterFilterProxy StartupFilter { get { return _startupFilter; } }

    /// <summary>
    /// Gets axis connection manager.
    /// </summary>
    public ParameterViewConnectionManagerProxy ConnectionManager { get { return _parameterViewConnectionManager; } }

    /// <summary>
    /// Null, not empty, until the dictionary has been loaded.
    /// </summary>
    public IEnumerable<ParameterEntryBaseProxy> ParameterEntryBaseItems
    {
      get { return _parameterDictionary?.ParameterEntryBaseItems; }
    }

    /// <summary>
    /// Null, not empty, until the dictionary has been loaded.
    /// </summary>
    public IEnumerable<ParameterEntryProxy> ParameterEntryItems
    {
      get { return _parameterDictionary?.ParameterEntryItems; }
    }

    #region IInteropCallbackInit implementation

    /// <summary>
    /// Initializes the callback interface
    /// </summary>
    /// <param name="callback">Interface object.</param>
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

    /// <summary>
    /// Resets the callback interface
    /// </summary>
    public void ResetCallbackInterface()
    {
      _proxyCallback = null;
    }

    /// <summary>
    /// Gets the pointer to the used callback interface
    /// </summary>
    public IInteropCallback GetCallbackInterface()
    {
      return _proxyCallback as IInteropCallback;
    }
    #endregion

    #region public events

    /// <summary>
    /// Label has been changed.
    /// </summary>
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

    #endregion //public events

    /// <summary>
    /// Initialize connection manager
    /// </summary>
    /// <param name="parameterViewConnectionManager">parameter connection manager</param>
    public bool InitParameterViewConnectionManager(ParameterViewConnectionManagerProxy parameterViewConnectionManager)
    {
      _parameterViewConnectionManager = parameterViewConnectionManager;
      return true;
    }

    /// <summary>
    /// Initialize options provider
    /// </summary>
    /// <param name="optionsProvider">options provider</param>
    public bool InitOptionsProvider(OptionsProviderProxy optionsProvider)
    {
      _optionsProvider = optionsProvider;
      return true;
    }

    /// <summary>
    /// Initialize parameter filter manager
    /// </summary>
    /// <param name="parameterFilterManager">parameter filter manager</param>
    public bool InitParameterFilterManager(ParameterFilterManagerProxy parameterFilterManager)
    {
      _parameterFilterManager = parameterFilterManager;
      return true;
    }

    /// <summary>
    /// The filter applied again by SetDefaultParameterFilter each time the dictionary is loaded.
    /// </summary>
    /// <param name="parameterFilter">parameter filter</param>
    public bool InitParameterFilter(ParameterFilterProxy parameterFilter)
    {
      _parameterFilter = parameterFilter;
      return true;
    }

    /// <summary>
    /// Initialize the filter the startup wizard applies to its dictionary
    /// </summary>
    /// <param name="startupFilter">startup parameter filter</param>
    public bool InitStartupFilter(ParameterFilterProxy startupFilter)
    {
      _startupFilter = startupFilter;
      return true;
    }

    /// <summary>
    /// Initialize regulation tuning manager
    /// </summary>
    /// <param name="regulationTuningManager">regulation tuning manager</param>
    public bool InitRegulationTuningManager(RegulationTuningManagerProxy regulationTuningManager)
    {
      _regulationTuningManager = regulationTuningManager;
      return true;
    }

    /// <summary>
    /// Initialize data recorder manager
    /// </summary>
    /// <param name="dataRecorderManager">data recorder manager</param>
    public bool InitDataRecorderManager(DataRecorderManagerProxy dataRecorderManager)
    {
      _dataRecorderManager = dataRecorderManager;
      return true;
    }

    /// <summary>
    /// Initialize inputs and outputs
    /// </summary>
    /// <param name="inputsOutputs">inputs and outputs</param>
    public bool InitInputsOutputs(InputsOutputsProxy inputsOutputs)
    {
      _inputsOutputs = inputsOutputs;
      return true;
    }

    /// <summary>
    /// Initialize the axis state manager. A null manager is rejected and the current one kept.
    /// </summary>
    /// <param name="statusManager">the axis state provider</param>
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
    /// Initialize user level manager. A null manager is rejected and the current one kept.
    /// </summary>
    /// <param name="userLevelManager">user level manager</param>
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

    /// <summary>
    /// Create parameter filter; null while no user level manager is set.
    /// </summary>
    /// <param name="functionId">Definition of special functionality.</param>
    /// <param name="functionData">Container for certain function specific data.</param>
    public ParameterFilterProxy CreateParameterFilter(int functionId, string functionData)
    {
      return _userLevelManager?.CreateParameterFilter(functionId, functionData);
    }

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
        {
          retVal = true;
        }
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

    /// <summary>
    /// Release a dictionary made by CreateParameterDictionary
    /// </summary>
    /// <param name="parameterDictionary">parameter dictionary</param>
    public bool ReleaseParameterDictionary(ParameterDictionaryProxy parameterDictionary)
    {
      return _parameterViewConnectionManager != null && _parameterViewConnectionManager.DeleteParameterDictionary(parameterDictionary);
    }

    /// <summary>
    /// Create a parameter of its own, released with DeleteParameter
    /// </summary>
    public ParameterEntryProxy CreateParameter(ushort index, byte subIndex)
    {
      return _parameterViewConnectionManager?.CreateParameter(index, subIndex);
    }

    /// <summary>
    /// Delete a parameter made by CreateParameter
    /// </summary>
    public bool DeleteParameter(ParameterEntryProxy parameter)
    {
      return _parameterViewConnectionManager != null && _parameterViewConnectionManager.DeleteParameter(parameter);
    }

    /// <summary>
    /// Connects the struct variable for the <paramref name="connectedParameter"/>
    /// </summary>
    public bool ConnectStructVariable(ViewConnectedParameterProxy connectedParameter, ParameterStructVariableProxy structVariable, out ViewConnectedStructVariableProxy connectedStructVariable)
    {
      connectedStructVariable = null;
      lock (_parameterViewConnectionLock)
      {
        return _parameterViewConnectionManager != null && _parameterViewConnectionManager.ConnectStructVariable(connectedParameter, structVariable, out connectedStructVariable);
      }
    }

    /// <summary>
    /// Connects the struct variable for the <paramref name="connectedParameter"/> by its unique id
    /// </summary>
    public bool ConnectStructVariable(ViewConnectedParameterProxy connectedParameter, string variableUniqueId, out ViewConnectedStructVariableProxy connectedStructVariable)
    {
      connectedStructVariable = null;
      lock (_parameterViewConnectionLock)
      {
        return _parameterViewConnectionManager != null && _parameterViewConnectionManager.ConnectStructVariable(connectedParameter, variableUniqueId, out connectedStructVariable);
      }
    }

    /// <summary>
    /// Disconnects the specified struct variable.
    /// </summary>
    public bool DisconnectStructVariable(ViewConnectedStructVariableProxy connectedStructVariable)
    {
      lock (_parameterViewConnectionLock)
      {
        return _parameterViewConnectionManager != null && _parameterViewConnectionManager.DisconnectStructVariable(connectedStructVariable);
      }
    }

    /// <summary>
    /// Connects the parameter with ID <paramref name="index"/>/<paramref name="subIndex"/>
    /// </summary>
    public bool ConnectParameter(ushort index, byte subIndex, out ViewConnectedParameterProxy connectedParameter)
    {
      connectedParameter = null;
      lock (_parameterViewConnectionLock)
      {
        return _parameterViewConnectionManager != null && _parameterViewConnectionManager.ConnectParameter(index, subIndex, out connectedParameter);
      }
    }

    /// <summary>
    /// Disconnects the specified parameter.
    /// </summary>
    public bool DisconnectParameter(ViewConnectedParameterProxy connectedParameter)
    {
      lock (_parameterViewConnectionLock)
      {
        return _parameterViewConnectionManager != null && _parameterViewConnectionManager.DisconnectParameter(connectedParameter);
      }
    }

    /// <summary>
    /// Reads the <paramref name="parameter"/>.
    /// </summary>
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
      {
        entry = SearchParameter(parameter.Index, parameter.SubIndex);
      }
      return entry != null && ReadParameter(entry, accessMode);
    }

    /// <summary>
    /// Reads the <paramref name="parameters"/>.
    /// </summary>
    public bool ReadParameters(List<ParameterEntryProxy> parameters, ReadAccessMode accessMode)
    {
      return _parameterViewConnectionManager != null && _parameterViewConnectionManager.ReadParameters(parameters, accessMode);
    }

    /// <summary>
    /// Writes the <paramref name="parameter"/>.
    /// </summary>
    public bool WriteParameter(ParameterEntryProxy parameter, WriteAccessMode accessMode)
    {
      return _parameterViewConnectionManager != null && _parameterViewConnectionManager.WriteParameter(parameter, accessMode);
    }

    /// <summary>
    /// Called by the controller when it releases all connections.
    /// </summary>
    public bool ReleaseParameterConnections()
    {
      return _parameterViewConnectionManager != null && _parameterViewConnectionManager.DisconnectAllParameters();
    }

    /// <summary>
    /// Saves all parameters through the callback.
    /// </summary>
    /// <param name="showMsg">Show message box on error.</param>
    /// <param name="checkState">Check if axis state is ready.</param>
    public bool SaveAllParameters(bool showMsg, bool checkState)
    {
      return _proxyCallback != null && _proxyCallback.SaveAllParameters(showMsg, checkState);
    }

    /// <summary>
    /// Null when no dictionary is loaded or the entry is not in it.
    /// </summary>
    public ParameterEntryProxy SearchParameter(ushort index, byte subIndex)
    {
      return _parameterDictionary?.SearchParameter(index, subIndex);
    }

    /// <summary>
    /// Sets the default parameter filter
    /// </summary>
    public bool SetDefaultParameterFilter()
    {
      return SetParameterFilter(_parameterFilter);
    }

    /// <summary>
    /// Sets the parameter filter
    /// </summary>
    public bool SetParameterFilter(ParameterFilterProxy parameterFilter)
    {
      return _parameterDictionary != null && _parameterDictionary.SetParameterFilter(parameterFilter, false);
    }

    /// <summary>
    /// Get the name of the selected parameter filter
    /// </summary>
    /// <param name="selectedFilterName">selected filter name</param>
    public bool GetSelectedParameterFilter(ref string selectedFilterName)
    {
      return _parameterFilterManager != null && _parameterFilterManager.GetSelectedParameterFilter(ref selectedFilterName);
    }

    /// <summary>
    /// Set the selected parameter filter by name
    /// </summary>
    /// <param name="filterName">axis specific parameter filter</param>
    public bool SetSelectedParameterFilter(string filterName)
    {
      return _parameterFilterManager != null && _parameterFilterManager.SetSelectedParameterFilter(filterName);
    }

    /// <summary>
    /// Define new parameter filter
    /// </summary>
    /// <param name="filterName">axis specific parameter filter</param>
    public bool DefineParameterFilter(ref string filterName)
    {
      return _parameterFilterManager != null && _parameterFilterManager.DefineParameterFilter(ref filterName);
    }

    /// <summary>
    /// Get parameter filter by name
    /// </summary>
    /// <param name="filterName">axis specific parameter filter name</param>
    /// <param name="parameterFilterProxy">axis specific parameter filter</param>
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

    /// <summary>
    /// Called by the host when the user renamed the axis.
    /// </summary>
    /// <param name="label">changed label.</param>
    public virtual void OnLabelChanged(string label)
    {
      LabelChanged?.Invoke(this, new LabelChangedEventArgs(label));
    }

    /// <summary>
    /// Called by the controller for each axis when the user level changed. The axis itself does
    /// nothing with it; a derived class may.
    /// </summary>
    /// <param name="e">event parameter</param>
    public virtual void OnUserLevelChanged(UserLevelChangedEventArgs e)
    {
    }

    /// <summary>
    /// Handle CommunicationStatusChanged Event
    /// </summary>
    private void HandleCommunicationStatusEvent(object sender, CommunicationStatusChangedEventArgs e)
    {
      CommunicationStateChanged?.Invoke(this, e);
    }

    /// <summary>
    /// Handle Cia402StatusChanged Event
    /// </summary>
    private void HandleCia402StatusEvent(object sender, Cia402StatusChangedEventArgs e)
    {
      Cia402StateChanged?.Invoke(this, e);
    }

    /// <summary>
    /// Handle ParameterFilterChanged Event
    /// </summary>
    private void HandleParameterFilterChanged(object sender, ParameterFilterChangedEventArgs e)
    {
      ParameterFilterChanged?.Invoke(this, e);
    }

    /// <summary>
    /// Get a boolean option value
    /// </summary>
    /// <param name="group">option group</param>
    /// <param name="name">option name</param>
    /// <param name="value">boolean value</param>
    public bool GetOptionValue(string group, string name, ref bool value)
    {
      return _optionsProvider != null && _optionsProvider.GetOptionValue(group, name, ref value);
    }

    /// <summary>
    /// Set a boolean option value
    /// </summary>
    /// <param name="group">option group</param>
    /// <param name="name">option name</param>
    /// <param name="value">boolean value</param>
    public bool SetOptionValue(string group, string name, bool value)
    {
      return _optionsProvider != null && _optionsProvider.SetOptionValue(group, name, value);
    }

    /// <summary>
    /// Creates the connectors of the axis; released with ReleaseConnectors.
    /// </summary>
    public ConnectorsProxy CreateConnectors()
    {
      return _proxyCallback?.CreateConnectors();
    }

    /// <summary>
    /// Releases connectors made by CreateConnectors.
    /// </summary>
    public bool ReleaseConnectors(ConnectorsProxy connectors)
    {
      return _proxyCallback != null && _proxyCallback.DeleteConnectors(connectors);
    }

    /// <summary>
    /// Creates the parameter units of the axis; released with ReleaseUnits.
    /// </summary>
    public ParameterUnitsProxy CreateUnits()
    {
      return _proxyCallback?.CreateUnits();
    }

    /// <summary>
    /// Releases units made by CreateUnits.
    /// </summary>
    public bool ReleaseUnits(ParameterUnitsProxy units)
    {
      return _proxyCallback != null && _proxyCallback.DeleteUnits(units);
    }

    /// <summary>
    /// Creates the inputs and outputs of the axis; released with ReleaseInputsOutputs.
    /// </summary>
    public InputsOutputsProxy CreateInputsOutputs()
    {
      return _proxyCallback?.CreateInputsOutputs();
    }

    /// <summary>
    /// Releases inputs and outputs made by CreateInputsOutputs.
    /// </summary>
    public bool ReleaseInputsOutputs(InputsOutputsProxy inputsOutputs)
    {
      return _proxyCallback != null && _proxyCallback.DeleteInputsOutputs(inputsOutputs);
    }

    /// <summary>
    /// Clears the connection to the axis.
    /// </summary>
    public bool ClearDevice()
    {
      return _proxyCallback != null && _proxyCallback.ClearDevice();
    }

    /// <summary>
    /// Sets the CiA 402 device state.
    /// </summary>
    public bool SetDeviceState(Cia402DeviceState state)
    {
      return _proxyCallback != null && _proxyCallback.SetDeviceState(state);
    }

    /// <summary>
    /// Without a callback the state is left as passed in.
    /// </summary>
    public bool GetDeviceState(ref Cia402DeviceState state)
    {
      return _proxyCallback != null && _proxyCallback.GetDeviceState(ref state);
    }

    /// <summary>
    /// Sets the CiA 402 operation mode.
    /// </summary>
    public bool SetOperationMode(Cia402OperationMode operationMode)
    {
      return _proxyCallback != null && _proxyCallback.SetOperationMode(operationMode);
    }

    /// <summary>
    /// Gets the CiA 402 operation mode; without a callback it is left as passed in.
    /// </summary>
    public bool GetOperationMode(ref Cia402OperationMode operationMode)
    {
      return _proxyCallback != null && _proxyCallback.GetOperationMode(ref operationMode);
    }

    /// <summary>
    /// Starts homing with the given method.
    /// </summary>
    public bool FindHome(Cia402HomingMethod method)
    {
      return _proxyCallback != null && _proxyCallback.FindHome(method);
    }

    /// <summary>
    /// Stops homing.
    /// </summary>
    public bool StopHoming()
    {
      return _proxyCallback != null && _proxyCallback.StopHoming();
    }

    /// <summary>
    /// Starts a profile position move.
    /// </summary>
    public bool MoveToPosition(int targetPosition, bool absolute, bool immediately)
    {
      return _proxyCallback != null && _proxyCallback.MoveToPosition(targetPosition, absolute, immediately);
    }

    /// <summary>
    /// Halts the profile position move.
    /// </summary>
    public bool HaltPositionMovement()
    {
      return _proxyCallback != null && _proxyCallback.HaltPositionMovement();
    }

    /// <summary>
    /// Starts a profile velocity move.
    /// </summary>
    public bool MoveWithVelocity(int targetVelocity)
    {
      return _proxyCallback != null && _proxyCallback.MoveWithVelocity(targetVelocity);
    }

    /// <summary>
    /// Halts the profile velocity move.
    /// </summary>
    public bool HaltVelocityMovement()
    {
      return _proxyCallback != null && _proxyCallback.HaltVelocityMovement();
    }

    /// <summary>
    /// Set the userLevel filter, if user level filter already set reset it. Handle 0 of the axis
    /// dictionary holds the user level filter.
    /// </summary>
    public bool SetUserLevelFilter(ParameterFilterProxy userLevelFilter)
    {
      var retVal = false;
      if (_parameterDictionary != null)
      {
        ParameterFilterProxy activeUserLevelFilter = null;
        if (_parameterDictionary.GetParameterFilter(0, ref activeUserLevelFilter) && activeUserLevelFilter != null)
        {
          _parameterDictionary.ResetParameterFilter(0);
        }
        retVal = _parameterDictionary.SetParameterFilter(0, userLevelFilter);
      }
      return retVal;
    }
  }
}
