using System;
using System.Collections.Generic;
using CommonNetLib.Common;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Interfaces;
using CommonNetLib.Controls.Parameters;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;
using CommonNetLib.DashboardFramework.Controls.AnalogInput;
using CommonNetLib.DashboardFramework.Panels.BaseClasses;
using CommonNetLib.DashboardFramework.Panels.Controls;
using CommonNetLib.DashboardFramework.Panels.InputsOutputsPanel.Classes;
using CommonNetLib.ManagedProxy.Axis;
using CommonNetLib.ManagedProxy.Axis.Definitions;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager.Classes;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager.Definitions;
using CommonNetLib.ManagedProxy.StatusManager;
using CommonNetLib.ManagedProxy.StatusManager.Definitions;
using CommonNetLib.Themes;
using CommonNetLib.Controls.TextBoxCtrl;

namespace CommonNetLib.DashboardFramework.Panels.CyclicSyncTorqueModePanel.Controls
{
  public class CyclicSyncTorqueAnalogInputParameterViewModel : CyclicSyncTorqueInputParameterViewModel
  {
    private readonly AnalogInputConfigurationHandler _analogInputConfigurationHandler;
    private ParameterEditViewModel _analogInputViewModel;
    private AnalogInputSetpointFunctionViewModel _analogInputSetpointFunctionViewModel;
    private ParameterReadOnlyEditViewModel _targetCurrentViewModel;
    private ParameterEditViewModel _targetTorqueViewModel;
    private List<ViewConnectedParameterProxy> _analogInputVoltageConnections;
    private ViewConnectedParameterProxy _analogInputConnection;
    private ViewConnectedParameterProxy _nominalCurrentValueConnection;
    private ViewConnectedParameterProxy _outputCurrentLimitValueConnection;
    private ViewConnectedParameterProxy _targetTorqueConnection;
    private bool _isTargetCurrentEnabled;
    private bool _isTargetTorqueEnabled;
    private AnalogInputStateConverterModel _analogInputStateConverterModel;

    public CyclicSyncTorqueAnalogInputParameterViewModel(AxisProxy axisProxy, AxisStatusManagerProxy statusManager, ParameterViewConnectionManagerProxy connectionManager, AnalogInputConfigurationHandler analogInputConfigurationHandler)
      : base(axisProxy, statusManager, connectionManager, nameof(CyclicSyncTorqueAnalogInputParameterViewModel))
    {
      _analogInputConfigurationHandler = analogInputConfigurationHandler;

      InitControls();

      // Update the controls according to the initial values.
      UpdateControls(CommunicationStatus.Unknown, Cia402OperationMode.Unknown);

      // Setup visibility mode after init has finished
      SetAfterInitVisibility(UiElementInitializeMode.Maximized, true);
    }

    #region Methods

    private void InitControls()
    {
      InitAnalogInputControl();
      InitTargetCurrentControl();
      InitTargetTorqueControl();
    }

    /// <summary>
    /// Initialize AnalogInputViewModel properties.
    /// </summary>
    private void InitAnalogInputControl()
    {
      // Configure the parameter edit control for the desired application
      AnalogInputViewModel.ShowLabel = false;
      AnalogInputViewModel.IsSpinnerVisible = false;

      // Make the control Read-only
      AnalogInputViewModel.IsReadOnly = true;

      // Identify whether the value must be handled as 32Bit signed, 64Bit signed,               
      AnalogInputViewModel.Format = DaltelixTextBox.EDataFormat.DF_INT;

      // Set the physical unit of this parameter. Here this is handled as static parameter.
      AnalogInputViewModel.Unit = "V";

      // Define the limits. Here this is handled as static parameter.
      AnalogInputViewModel.IntValueMin = -1000L;
      // The limits of ±1000 hold the raw integer value as read. No scaling to volts is applied
      // here.
      AnalogInputViewModel.IntValueMax = 1000L;
      AnalogInputViewModel.IntValue = 0;
    }

    /// <summary>
    /// Initialize TargetCurrentViewModel properties.
    /// </summary>
    private void InitTargetCurrentControl()
    {
      // Configure the parameter edit control for the desired application
      TargetCurrentReadOnlyViewModel.ShowLabel = false;
      TargetCurrentReadOnlyViewModel.IsSpinnerVisible = false;

      // Make the control Read-only
      TargetCurrentReadOnlyViewModel.IsReadOnly = true;

      TargetCurrentReadOnlyViewModel.IntValue = 0;

      // Set the physical unit of this parameter. Here this is handled as static parameter.
      TargetCurrentReadOnlyViewModel.Unit = "mA";
    }

    /// <summary>
    /// Initialize TargetTorqueViewModel properties.
    /// </summary>
    private void InitTargetTorqueControl()
    {
      // Configure the parameter edit control for the desired application
      TargetTorqueReadOnlyViewModel.ShowLabel = false;
      TargetTorqueReadOnlyViewModel.IsSpinnerVisible = false;

      // Make the control Read-only
      TargetTorqueReadOnlyViewModel.IsReadOnly = true;

      // Set the physical unit of this parameter. Here this is handled as static parameter.
      TargetTorqueReadOnlyViewModel.Unit = "%";

      // Identify whether the value must be handled as 32Bit signed, 64Bit signed, ...
      TargetTorqueReadOnlyViewModel.Format = DaltelixTextBox.EDataFormat.DF_DOUBLE;

      // Define the number of decimal places shown in the text box control
      TargetTorqueReadOnlyViewModel.DecimalPlaces = 1;

      // Define the limits
      TargetTorqueReadOnlyViewModel.DoubleValueMin = double.MinValue;
      // The limits are left open so that every torque value the drive reports is shown and none is
      // clamped.
      TargetTorqueReadOnlyViewModel.DoubleValueMax = double.MaxValue;
      TargetTorqueReadOnlyViewModel.DoubleValue = 0.0;
    }

    /// <summary>
    /// Connects the GUI content to the parameters in the device which it should display.
    /// </summary>
    public override bool ConnectViewModelParameters()
    {
      bool result = base.ConnectViewModelParameters();

      // Each step runs even if an earlier one failed, because &= does not short-circuit. The
      // combined result is false if any single step failed.
      result &= InitAnalogInputVoltageConnections();

      result &= InitAnalogInputSetpointFunction();

      result &= InitTargetTorqueConnection();

      result &= InitNominalCurrentConnection();

      result &= InitOutputCurrentLimitConnection();

      // This runs last because the converter reads _targetTorqueConnection, which
      // InitTargetTorqueConnection sets. It runs even when earlier steps failed, in which case
      // that source may be null.
      InitTargetCurrentViewModel();

      return result;
    }

    /// <summary>
    /// Connects to the analog input voltage parameters for all available inputs.
    /// </summary>
    private bool InitAnalogInputVoltageConnections()
    {
      bool isSuccess = false;

      long numberOfAnalogInput = 0;

      var deviceDrive = AxisInfo.DcsDeviceDrive;

      // Reading the count connects the AnalogInputProperties parameter at its own subindex. That
      // connection lives only in a local, so it is never added to AnalogInputVoltageConnections
      // and is never disconnected by ReleaseAnalogInputVoltageConnections.
      if ( GetNumberOfAnalogInputProperties( ref numberOfAnalogInput) && numberOfAnalogInput > 0 && ConnectionManager != null )
      {
        // First, clear any old connections
        AnalogInputVoltageConnections.Clear();

        // connect to all available analog inputs.
        for ( byte subIndex = 1; subIndex <= numberOfAnalogInput; subIndex++ )
        {
          ViewConnectedParameterProxy connection;

          if ( ConnectionManager.ConnectParameter(deviceDrive.AnalogInputProperties.Index, subIndex, out connection)
               && connection != null )
          {
            AnalogInputVoltageConnections.Add(connection);
          }
        }

        // This reports success once the count was read and is positive, even if some or all of the
        // per-input connections failed and the list stays short or empty.
        isSuccess = true;
      }

      return isSuccess;
    }

    /// <summary>
    /// Initializes the Analog Input Setpoint Function. 
    /// </summary>
    /// <returns><c>true</c> if successful; otherwise <c>false</c>.</returns>
    private bool InitAnalogInputSetpointFunction()
    {
      bool result;

      if ( AnalogInputSetpointFunctionViewModel != null )
      {
        result = AnalogInputSetpointFunctionViewModel.Initialize(this, UiElementInitializeMode.Maximized);
      }
      else
      {
        result = true;
      }

      return result;
    }

    /// <summary>
    /// Connects to the target torque parameter.
    /// </summary>
    private bool InitTargetTorqueConnection()
    {
      bool isSuccess = false;

      var deviceDrive = AxisInfo.DcsCanOpenDrive;

      if ( ConnectionManager != null )
      {
        isSuccess = ConnectionManager.ConnectParameter(deviceDrive.TargetTorque.Index, deviceDrive.TargetTorque.SubIndex, out _targetTorqueConnection);
      }

      if ( isSuccess )
      {
        // Cache read mode makes the view model read the last polled value instead of querying the
        // device on each access.
        _targetTorqueConnection.ReadAccessMode = ReadAccessMode.Cache;

        TargetTorqueReadOnlyViewModel.InitModel(_targetTorqueConnection);

        OnPropertyChanged(nameof(TargetTorqueLabel));
      }

      return isSuccess;
    }

    /// <summary>
    /// Connects to the nominal current value parameter.
    /// </summary>
    private bool InitNominalCurrentConnection()
    {
      bool isSuccess = false;

      var deviceDrive = AxisInfo.DcsDeviceDrive;

      if ( ConnectionManager != null )
      {
        isSuccess = ConnectionManager.ConnectParameter(deviceDrive.NominalCurrent.Index, deviceDrive.NominalCurrent.SubIndex, out _nominalCurrentValueConnection);
      }

      return isSuccess;
    }

    /// <summary>
    /// Connects to the output current limit value parameter.
    /// </summary>
    private bool InitOutputCurrentLimitConnection()
    {
      bool isSuccess = false;

      var deviceDrive = AxisInfo.DcsDeviceDrive;

      if ( ConnectionManager != null )
      {
        isSuccess = ConnectionManager.ConnectParameter(deviceDrive.OutputCurrentLimit.Index, deviceDrive.OutputCurrentLimit.SubIndex, out _outputCurrentLimitValueConnection);
      }

      return isSuccess;
    }

    private void InitAnalogInputConnection()
    {
      SelectedAnalogInput = GetSelectedAnalogInput();

      // A value of 0 means no analog input is configured for torque. In that case the current
      // connection and label are kept unchanged.
      if ( SelectedAnalogInput != 0 )
      {
        // The previous connection is only detached from the view model here. It stays in
        // AnalogInputVoltageConnections and is disconnected later with the rest of the list.
        ReleaseAnalogInputConnection();

        if ( AnalogInputVoltageConnections.Count > 0 )
        {
          // SelectedAnalogInput is a 1-based subindex while the list is 0-based, so input 1 maps
          // to element 0. This assumes every subindex from 1 up to the selected one was connected;
          // a failed connect in InitAnalogInputVoltageConnections is skipped, not added, and that
          // shifts later inputs to lower positions.
          _analogInputConnection = AnalogInputVoltageConnections[SelectedAnalogInput - 1];

          _analogInputConnection.ReadAccessMode = ReadAccessMode.Cache;

          AnalogInputViewModel.InitModel(_analogInputConnection);

          OnPropertyChanged(nameof(AnalogInputLabel));
        }
      }
    }

    ///<returns>True if window became visible</returns>
    public override bool Show()
    {
      bool isSuccess = base.Show();

      // Show window
      if ( isSuccess )
      {
        // Each step runs only if the previous one succeeded. If the setpoint function fails to
        // show, no auto update is started and the model is not refreshed.
        isSuccess = AnalogInputSetpointFunctionViewModel.Show();
      }

      if ( isSuccess )
      {
        // Auto update starts before UpdateModel. At that point _analogInputConnection can still be
        // null and is then skipped, and UpdateModel starts its polling once the connection is set.
        isSuccess = AutoUpdate(true);
      }

      if ( isSuccess )
      {
        UpdateModel();
      }

      return isSuccess;
    }

    ///<returns>True if window became invisible</returns>
    public override bool Hide()
    {
      bool isSuccess = base.Hide();

      // Hide window
      if ( isSuccess )
      {
        isSuccess = AnalogInputSetpointFunctionViewModel.Hide();
      }

      if ( isSuccess )
      {
        // Auto update stops only after the base class and the setpoint function hid successfully.
        // If either fails, polling continues.
        isSuccess = AutoUpdate(false);
      }

      return isSuccess;
    }

    /// <summary>
    /// Starts the auto update on all associated parameters.
    /// </summary>
    /// <param name="start">True= auto update on; False=auto update off</param>
    /// <returns>True if everything is successful, otherwise False</returns>
    public override bool AutoUpdate(bool start)
    {
      // The steps are chained: once one fails, the later connections are neither started nor
      // stopped. Unlike the analog input, a null connection for target torque, nominal current or
      // output current limit counts as failure.
      bool isSuccess = AutoUpdateAnalogInput(start);

      if ( isSuccess )
      {
        isSuccess = AutoUpdateTargetTorque(start);
      }

      if ( isSuccess )
      {
        isSuccess = AutoUpdateNominalCurrent(start);
      }

      if ( isSuccess )
      {
        isSuccess = AutoUpdateOutputCurrentLimit(start);
      }

      if ( isSuccess )
      {
        isSuccess = base.AutoUpdate(start);
      }

      return isSuccess;
    }

    /// <summary>
    /// Starts/Stops the auto update on analog input parameter.
    /// </summary>
    /// <param name="start">True= auto update on; False=auto update off</param>
    /// <returns>True if everything is successful, otherwise False</returns>
    private bool AutoUpdateAnalogInput(bool start)
    {
      bool isSuccess;

      if ( _analogInputConnection != null )
      {
        if ( start )
        {
          AnalogInputViewModel.InitModelData(); // init model data before auto update starts
          isSuccess = _analogInputConnection.StartAutoUpdate(ViewConnectedParameterPriority.Low);
        }
        else
        {
          isSuccess = _analogInputConnection.StopAutoUpdate();
        }
      }
      else
      {
        // No analog input is configured or connected yet, and that is not treated as an error, so
        // the rest of the chain in AutoUpdate still runs.
        isSuccess = true;
      }

      return isSuccess;
    }

    /// <summary>
    /// Starts/Stops the auto update on the target torque parameter.
    /// </summary>
    /// <param name="start">True = Auto update on, False otherwise</param>
    private bool AutoUpdateTargetTorque(bool start)
    {
      bool isSuccess = false;

      if ( _targetTorqueConnection != null )
      {
        if ( start )
        {
          TargetTorqueReadOnlyViewModel.InitModelData(); // init model data before auto update starts
          isSuccess = _targetTorqueConnection.StartAutoUpdate(ViewConnectedParameterPriority.Low);
        }
        else
        {
          isSuccess = _targetTorqueConnection.StopAutoUpdate();
        }
      }

      return isSuccess;
    }

    /// <summary>
    /// Starts/Stops the auto update on the nominal current value parameter.
    /// </summary>
    /// <param name="start">True = Auto update on, False otherwise</param>
    private bool AutoUpdateNominalCurrent(bool start)
    {
      bool isSuccess = false;

      if ( _nominalCurrentValueConnection != null )
      {
        if ( start )
        {
          if ( _nominalCurrentValueConnection.StartAutoUpdate( ViewConnectedParameterPriority.Low) )
          {
            // The handler is attached only after polling started successfully. Each successful
            // start adds it once more, so a start without a matching stop would make the handler
            // fire twice.
            _nominalCurrentValueConnection.Changed += OnNominalCurrentChanged;
            
            isSuccess = true;
          }
        }
        else
        {
          // The handler is detached before polling stops, so that no change arriving during the
          // stop reaches the converter.
          _nominalCurrentValueConnection.Changed -= OnNominalCurrentChanged;

          isSuccess = _nominalCurrentValueConnection.StopAutoUpdate();
        }
      }

      return isSuccess;
    }

    /// <summary>
    /// Starts/Stops the auto update on the output current limit value parameter.
    /// </summary>
    /// <param name="start">True = Auto update on, False otherwise</param>
    private bool AutoUpdateOutputCurrentLimit(bool start)
    {
      bool isSuccess = false;

      if ( _outputCurrentLimitValueConnection != null )
      {
        if ( start )
        {
          if ( _outputCurrentLimitValueConnection.StartAutoUpdate( ViewConnectedParameterPriority.Low) )
          {
            _outputCurrentLimitValueConnection.Changed += OnOutputCurrentLimitChanged;

            isSuccess = true;
          }
        }
        else
        {
          // The handler is detached before polling stops, so that no change arriving during the
          // stop reaches the converter.
          _outputCurrentLimitValueConnection.Changed -= OnOutputCurrentLimitChanged;

          isSuccess = _outputCurrentLimitValueConnection.StopAutoUpdate();
        }
      }

      return isSuccess;
    }

    /// <summary>
    /// Disconnects any connection between the GUI elements and the parameters in the device.
    /// </summary>
    public override bool Release(object source, UiElementInitializeMode mode)
    {
      // Parameters are disconnected only when the maximized instance is released. Other modes go
      // straight to the base class.
      if ( mode == UiElementInitializeMode.Maximized )
      {
        DisconnectViewModelParameters();
      }

      return base.Release(source, mode);
    }

    /// <summary>
    /// Disconnects any connection between the GUI elements and the parameters in the device.
    /// </summary>
    public override void DisconnectViewModelParameters()
    {
      // Nothing is released without a connection manager, including the setpoint function and the
      // base class connections.
      if ( ConnectionManager != null )
      {
        ReleaseAnalogInputVoltageConnections();

        ReleaseTargetTorqueConnection();

        ReleaseNominalCurrentConnection();

        ReleaseOutputCurrentLimitConnection();

        // The setpoint function is released with the same mode it was initialized with in
        // InitAnalogInputSetpointFunction.
        ReleaseAnalogInputSetpointFunction();

        base.DisconnectViewModelParameters();
      }
    }

    /// <summary>
    /// Releases the analog input voltage connections.
    /// </summary>
    private void ReleaseAnalogInputVoltageConnections()
    {
      ReleaseAnalogInputConnection();

      foreach ( ViewConnectedParameterProxy connection in AnalogInputVoltageConnections )
      {
        ConnectionManager.DisconnectParameter(connection);
      }

      AnalogInputVoltageConnections.Clear();
    }

    private void ReleaseAnalogInputConnection()
    {
      if ( _analogInputConnection != null )
      {
        AnalogInputViewModel.ReleaseModel( _analogInputConnection);
        _analogInputConnection = null;
      }
    }

    /// <summary>
    /// Releases the analog input setpoint function.
    /// </summary>
    private void ReleaseAnalogInputSetpointFunction()
    {
      AnalogInputSetpointFunctionViewModel.Release(this, UiElementInitializeMode.Maximized);
    }

    /// <summary>
    /// Releases the target torque connection.
    /// </summary>
    private void ReleaseTargetTorqueConnection()
    {
      if ( _targetTorqueConnection != null )
      {
        // The connection is disconnected only if the view model gave it up. Otherwise the field
        // keeps the reference and a later release tries again.
        if ( TargetTorqueReadOnlyViewModel.ReleaseModel( _targetTorqueConnection) )
        {
          ConnectionManager.DisconnectParameter(_targetTorqueConnection);
          _targetTorqueConnection = null;
        }
      }
    }

    /// <summary>
    /// Releases the nominal current value connection.
    /// </summary>
    private void ReleaseNominalCurrentConnection()
    {
      if ( _nominalCurrentValueConnection != null )
      {
        ConnectionManager.DisconnectParameter(_nominalCurrentValueConnection);
        _nominalCurrentValueConnection = null;
      }
    }

    /// <summary>
    /// Releases the output current limit value connection.
    /// </summary>
    private void ReleaseOutputCurrentLimitConnection()
    {
      if ( _outputCurrentLimitValueConnection != null )
      {
        ConnectionManager.DisconnectParameter(_outputCurrentLimitValueConnection);
        _outputCurrentLimitValueConnection = null;
      }
    }
    #endregion Methods

    #region Properties
    /// <summary>
    /// Gets the analog input view model.
    /// </summary>
    public ParameterEditViewModel AnalogInputViewModel
    {
      get { return _analogInputViewModel ?? ( _analogInputViewModel = new ParameterEditViewModel() ); }
    }

    /// <summary>
    /// Gets the analog input setpoint function view model.
    /// </summary>
    public AnalogInputSetpointFunctionViewModel AnalogInputSetpointFunctionViewModel
    {
      get { return _analogInputSetpointFunctionViewModel ?? ( _analogInputSetpointFunctionViewModel = CreateSetpointFunctionViewModel() ); }
    }

    /// <summary>
    /// Gets the target current value view model.
    /// </summary>
    public ParameterReadOnlyEditViewModel TargetCurrentReadOnlyViewModel
    {
      get { return _targetCurrentViewModel ?? ( _targetCurrentViewModel = new ParameterReadOnlyEditViewModel() ); }
    }

    /// <summary>
    /// Gets the target torque value view model.
    /// </summary>
    public ParameterEditViewModel TargetTorqueReadOnlyViewModel
    {
      get { return _targetTorqueViewModel ?? ( _targetTorqueViewModel = new ParameterEditViewModel() ); }
    }

    /// <summary>
    /// Gets the list of parameter proxies for available analog input voltage parameter.
    /// </summary>
    public List<ViewConnectedParameterProxy> AnalogInputVoltageConnections
    {
      get { return _analogInputVoltageConnections ?? ( _analogInputVoltageConnections = new List<ViewConnectedParameterProxy>() ); }
    }

    /// <summary>
    /// Gets the label for the analog input.
    /// </summary>
    public string AnalogInputLabel
    {
      // With no connection, SubIndex is null, and string.Format inserts an empty string in its
      // place.
      get { return string.Format(ParameterAnalogInput, _analogInputConnection?.SubIndex); }
    }

    /// <summary>
    /// Gets the label for TargetCurrent.
    /// </summary>
    public string TargetCurrentLabel
    {
      get { return ParameterTargetCurrent; }
    }

    /// <summary>
    /// Gets the label for TargetTorque.
    /// </summary>
    public string TargetTorqueLabel
    {
      // Once connected, the label comes from the device parameter; before that, the resource text
      // is used.
      get { return _targetTorqueConnection==null ? ParameterTargetTorque:_targetTorqueConnection.Label; }
    }

    public bool IsTargetCurrentEnabled
    {
      get{ return _isTargetCurrentEnabled;}
    }

    public bool IsTargetTorqueEnabled
    {
      get{ return _isTargetTorqueEnabled; }
    }

    /// <summary>
    /// Gets the currently selected analog input.
    /// </summary>
    public byte SelectedAnalogInput { get; private set; }

    #endregion Properties

    #region sync to device
    public override void UpdateModel()
    {
      // connect device object
      if ( GetSelectedAnalogInput() > 0 )
      {
        // Auto update is stopped on the old connection before InitAnalogInputConnection replaces
        // it, and restarted on the new one afterwards. Without this, polling would stay active on
        // a connection that is no longer referenced.
        AutoUpdateAnalogInput(false);

        InitAnalogInputConnection(); 

        AutoUpdateAnalogInput(true);
      }

      // The converter values are read again from the cached connections on each update. This
      // covers values that were already set before the Changed handlers were attached.
      UpdateOutputCurrentLimit();

      UpdateNominalCurrent();
    }
    #endregion

    #region Sub main widget methods
    private AnalogInputSetpointFunctionViewModel CreateSetpointFunctionViewModel()
    {
      AnalogInputSetpointFunctionViewModel model;

      // This is only called from the lazy getter while the field is null, so the else branch is
      // not reached from this class.
      if ( _analogInputSetpointFunctionViewModel == null )
      {
        // The setpoint function is created for current so that it matches the target current shown
        // by this panel. It is linked to this view model as its parent.
        model = new AnalogInputSetpointFunctionViewModel(AxisProxy, null, AnalogInputSetpointFunctionViewModel.ESetValueFunctionality.Current);
        model.InitParent(this, false);
      }
      else
      {
        model = _analogInputSetpointFunctionViewModel;
      }

      return model;
    }

    /// <summary>
    /// Initializes TargetCurrentViewModel.
    /// </summary>
    private void InitTargetCurrentViewModel()
    {
      // OutputCurrentLimit starts at int.MaxValue so the converter is not clamped before the real
      // limit is read. UpdateOutputCurrentLimit and OnOutputCurrentLimitChanged overwrite it
      // later. The converter uses the target torque connection as its source, so this must run
      // after InitTargetTorqueConnection.
      _analogInputStateConverterModel = new AnalogInputStateConverterModel
                                          {
                                            SourceParameterModel = _targetTorqueConnection,
                                            OutputCurrentLimit = int.MaxValue,
                                          };
      TargetCurrentReadOnlyViewModel?.InitModel(_analogInputStateConverterModel);
      TargetCurrentReadOnlyViewModel?.InitModelData();
    }

    /// <summary>
    /// Reads the number of available analog inputs from the device.
    /// </summary>
    private bool GetNumberOfAnalogInputProperties(ref long number)
    {
      bool result = false;

      var deviceDrive = AxisInfo.DcsDeviceDrive;

      ViewConnectedParameterProxy connection;

      if ( ConnectionManager != null && ConnectionManager.ConnectParameter(deviceDrive.AnalogInputProperties.Index, deviceDrive.AnalogInputProperties.SubIndex, out connection) && connection != null )
      {
        long val = 0;
        string unit = string.Empty;
        if ( connection.GetValue(ref val, ref unit) )
        {
          number = val;

          result = true;
        }
      }

      return result;
    }

    private byte GetSelectedAnalogInput()
    {
      byte selectedAnalogInput = 0;

      ViewConnectedParameterProxy torqueAnalogInputParameter = null;

      _analogInputConfigurationHandler?.GetConfiguredTorqueByAnalogInput(ref torqueAnalogInputParameter);

      // An Index of 0 is treated as no torque source configured. The subindex of the configured
      // parameter is taken as the 1-based number of the analog input.
      if ( torqueAnalogInputParameter != null && torqueAnalogInputParameter.Index != 0 )
      {
        selectedAnalogInput = torqueAnalogInputParameter.SubIndex;
      }

      return selectedAnalogInput;
    }

    #region UpdateNominalCurrent/OutputCurrentLimit
    /// <summary>
    /// Update AnalogInputStateConverterModel's NominalCurrent.
    /// </summary>
    private void UpdateNominalCurrent()
    {
      long nominalCurrentValue;
      string unit;
      if ( GetNominalCurrent( out nominalCurrentValue, out unit) && _analogInputStateConverterModel != null )
      {
        _analogInputStateConverterModel.NominalCurrentValue = nominalCurrentValue;
        _analogInputStateConverterModel.NominalCurrentUnit = unit;
      }
    }

    /// <summary>
    /// Update AnalogInputStateConverterModel's OutputCurrentLimit.
    /// </summary>
    private void UpdateOutputCurrentLimit()
    {
      long outputCurrentLimitValue;

      if ( GetOutputCurrentLimit( out outputCurrentLimitValue) && _analogInputStateConverterModel != null )
      {
        // update model
        _analogInputStateConverterModel.OutputCurrentLimit = outputCurrentLimitValue;
      }
    }

    private bool GetNominalCurrent(out long nominalCurrentValue, out string unit)
    {
      bool result = false;

      nominalCurrentValue = 0;
      unit = string.Empty;

      if ( _nominalCurrentValueConnection != null && _nominalCurrentValueConnection.GetValue(ref nominalCurrentValue, ref unit) )
      {
        result = true;
      }

      return result;
    }

    private bool GetOutputCurrentLimit(out long outputCurrentLimitValue)
    {
      bool result = false;

      string unit = string.Empty;

      outputCurrentLimitValue = 0;

      if ( _outputCurrentLimitValueConnection != null && _outputCurrentLimitValueConnection.GetValue(ref outputCurrentLimitValue, ref unit) )
      {
        result = true;
      }

      return result;
    }
    #endregion

    #region OnOutputCurrentLimitChanged/OnNominalCurrentChanged (AnalogInputStateConverter)
    /// <summary>
    /// Update ViewModel when OutputCurrentLimit value is changed.
    /// </summary>
    /// <param name="sender">Event sender (ParameterProxy).</param>
    /// <param name="e">Event args.</param>
    private void OnOutputCurrentLimitChanged(object sender, GenericEventArgs<IParameterModel> e )
    {
      long value = 0;
      string unit = string.Empty;
      // If the parameter is null or the read fails, value stays 0 and is still written into the
      // converter.
      e.Parameter?.GetValue(ref value, ref unit);

      if ( _analogInputStateConverterModel != null )
      {
        // update model
        _analogInputStateConverterModel.OutputCurrentLimit = value;
      }
    }

    /// <summary>
    /// Update ViewModel when NominalCurrent value is changed.
    /// </summary>
    /// <param name="sender">Event sender (ParameterProxy).</param>
    /// <param name="e">Event args.</param>
    private void OnNominalCurrentChanged(object sender, GenericEventArgs<IParameterModel> e )
    {
      long value = 0;
      string unit = string.Empty;
      // If the parameter is null or the read fails, value stays 0 and the unit stays empty, and
      // both are still written into the converter.
      e.Parameter?.GetValue(ref value, ref unit);

      if ( _analogInputStateConverterModel != null )
      {
        // update model
        _analogInputStateConverterModel.NominalCurrentValue = value;
        _analogInputStateConverterModel.NominalCurrentUnit = unit;
      }
    }

    #endregion

    #region Resource Strings
    private string ParameterAnalogInput
    {
      get
      {
        var str = string.Empty;
        // A missing resource key gives an empty label instead of an exception.
        if ( ResourceDictionary.Contains(ResourceKeys.ParameterAnalogInputXKey) )
        {
          str = (String)ResourceDictionary[ResourceKeys.ParameterAnalogInputXKey];
        }
        return str;
      }
    }
    #endregion
    #endregion
  }
}
