/*
 * Presents one digital input of an axis as a selectable row, bound to drive parameters for its
 * logic state, polarity, functionality selection and current state, and to sensor and encoder
 * settings that decide whether the row is shown. Initialize in Maximized mode opens the
 * connections, Show starts their auto-update and fills the bound properties, Hide stops the
 * updates, and Release disconnects everything. Parameter Changed events then keep the properties
 * current. A new functionality reconnects the state variable and makes every sibling row in the
 * parent DigitalInputsPanelViewModel rebuild its offered list, so no functionality is offered to
 * two inputs at once.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using CommonNetLib.Common;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Classes;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;
using CommonNetLib.DashboardFramework.Controls.Infos;
using CommonNetLib.DashboardFramework.Panels.InputsOutputsPanel.Controls;
using CommonNetLib.DashboardFramework.Panels.InputsOutputsPanel.SubViews;
using CommonNetLib.ManagedProxy.Axis;
using CommonNetLib.ManagedProxy.Axis.Interfaces;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.InputsOutputs;
using CommonNetLib.ManagedProxy.Controller;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager.Classes;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager.Definitions;
using CommonNetLib.ManagedProxy.StatusManager;
using CommonNetLib.ManagedProxy.StatusManager.Definitions;
using CommonNetLib.ManagedProxy.StatusManager.Events;
using CommonNetLib.MvvmFramework.Commands;
using CommonNetLib.Themes;

namespace CommonNetLib.DashboardFramework.Panels.InputsOutputsPanel.Views
{
  public class DigitalInputRowViewModel : UiElementViewModel
  {
    /// <summary>
    /// Values the code compares with the number read from the functionality selection parameter;
    /// NoFunctionality marks an input with nothing assigned, and TouchProbe is the one value whose
    /// row has extra settings.
    /// </summary>
    public enum EPredefinedFunctionality
    {
      NegativeLimitSwitch = 0,
      PositiveLimitSwitch = 1,
      NegativeLimitSwitchWithoutErrors = 24,
      PositiveLimitSwitchWithoutErrors = 25,
      TouchProbe = 26,
      NoFunctionality = 255
    }
    
    /// <summary>
    /// Localized label for no functionality, read once in the constructor; SetNoFunctionality
    /// writes it to the device by name.
    /// </summary>
    private readonly string _noFunctionality;
    /// <summary>
    /// Child view models that are initialized, shown, hidden and released together with this row;
    /// the touch probe message view model is the only entry added here.
    /// </summary>
    private readonly List<UiElementViewModel> _subViewModelList = new List<UiElementViewModel>();
    private readonly AxisProxy _axisProxy;
    private readonly AxisStatusManagerProxy _statusManager;
    private readonly ParameterViewConnectionManagerProxy _connectionManager;
    private readonly DigitalInputProxy _digitalInputProxy;

    private ICommand _rowSelectionCommand;
    private ICommand _functionalitySelectionChanged;
    private ICommand _resetAllFunctionalities;
    private ICommand _toggleSettingsVisibility;

    private bool _isEnabled;
    private bool _isLedActive;
    private bool _isNone;
    private bool _isRisingEdge;
    private bool _isSelected;
    private bool _isRowVisible;
    private string _functionality;
    private string _logicState;
    private string _state;
    private List<string> _functionalities;
    private bool _isFunctionalitySettingsVisible;
    private bool _isFunctionalityWithSettings;
    /// <summary>
    /// Each parameter connection below is paired with a struct variable taken from it; the variable
    /// raises the Changed events that update the bound properties.
    /// </summary>
    private ViewConnectedParameterProxy _logicStateConnection;
    private ViewConnectedStructVariableProxy _logicStateStructVariable;
    private ViewConnectedParameterProxy _polarityConnection;
    private ViewConnectedStructVariableProxy _polarityStructVariable;
    private ViewConnectedParameterProxy _functionalityConnection;
    /// <summary>
    /// Reused across functionality changes; only _stateStructVariable is swapped when the selected
    /// functionality changes.
    /// </summary>
    private ViewConnectedParameterProxy _stateConnection;
    private ViewConnectedStructVariableProxy _stateStructVariable;
    private ViewConnectedParameterProxy _sensorConfigurationConnection;
    private ViewConnectedStructVariableProxy _sensor2TypeVariable;
    private ViewConnectedParameterProxy _digitalIncrementalEncoder2Type;
    private ViewConnectedStructVariableProxy _digitalIncrementalEncoder2IndexVariable;
    private ViewConnectedParameterProxy _analogIncrementalEncoderType;
    private ViewConnectedStructVariableProxy _analogIncrementalEncoderIndexVariable;

    private ParameterComboWithoutContextMenuViewModel _polarityViewModel;
    private TouchProbeMessageViewModel _touchProbeMessageViewModel;

    
    /// <summary>
    /// The connection fields stay null until Initialize runs in Maximized mode, so most reads fall
    /// back to defaults before then.
    /// </summary>
    public DigitalInputRowViewModel(AxisProxy axisProxy, AxisStatusManagerProxy statusManager, ParameterViewConnectionManagerProxy connectionManager, DigitalInputProxy digitalInputProxy)
      : base("DigitalInputRowViewModel")
    {
      _axisProxy = axisProxy;
      _statusManager = statusManager;
      _connectionManager = connectionManager;
      _digitalInputProxy = digitalInputProxy;
      // Resolved from the shared resource dictionary, so it follows the active language of the
      // resources.
      _noFunctionality = (string)ResourceDictionaries.ResourceDictionary[ResourceKeys.LabelNone];
      
      // Sets IsEnabled from the status manager's current status before any status change event
      // arrives.
      InitCommunicationStatus();
      InitEvents();
      Label = digitalInputProxy.Label;
    }
    
    /// <summary>
    /// Created on first access; InitPolarityConnection and AutoUpdatePolarity both use it, so the
    /// polarity combo box always binds to the same instance. Its reset action forwards to
    /// OnResetAllFunctionalities, which reads ResetAllFunctionalitiesAction when invoked.
    /// </summary>
    public ParameterComboWithoutContextMenuViewModel PolarityViewModel => _polarityViewModel ?? (_polarityViewModel = new ParameterComboWithoutContextMenuViewModel
    {
      ShowLabel = false, ResetAllFunctionalitiesAction = OnResetAllFunctionalities
    });

    public TouchProbeMessageViewModel TouchProbeMessageViewModel => _touchProbeMessageViewModel;

    /// <summary>
    /// Identifier passed to the sensor info when deciding visibility; an empty string when no
    /// digital input proxy was given.
    /// </summary>
    private string Id 
    {
      get
      {
        string id = string.Empty;
        
        if (_digitalInputProxy != null)
        {
          id = _digitalInputProxy.Id;
        }

        return id;
      }
    }
    
    public List<string> Functionalities
    {
      get => _functionalities;
      set
      {
        _functionalities = value;
        OnPropertyChanged(nameof(Functionalities));
      }
    }

    /// <summary>
    /// Builds a new list on every read from the enum names of the functionality parameter, so
    /// callers may remove entries without touching the connection's range. An empty list comes back
    /// when there is no connection or the range cannot be read.
    /// </summary>
    public List<string> FunctionalityRange
    {
      get
      {
        List<string> range = new List<string>();

        if (_functionalityConnection != null)
        {
          List<string> localRange = new List<string>();

          if (_functionalityConnection?.GetEnumRange(ref localRange) == true)
          {
            range = localRange;
          }
        }

        return range;
      }
    }

    /// <summary>
    /// Raises PropertyChanged only when the name differs; the handler for that event then refreshes
    /// FunctionalityRange, FunctionalityValue and IsFunctionalityWithSettings.
    /// </summary>
    public string Functionality
    {
      get => _functionality;
      set
      {
        if (_functionality != value)
        {
          _functionality = value;
          OnPropertyChanged(nameof(Functionality));
        }
      }
    }

    /// <summary>
    /// Numeric value read through the functionality connection; 0 when the connection is missing or
    /// the read fails, which is the same number as NegativeLimitSwitch.
    /// </summary>
    public long FunctionalityValue
    {
      get
      {
        long value = 0;

        if (_functionalityConnection != null)
        {
          string errorString = string.Empty;
          long localValue = 0;

          if (_functionalityConnection?.GetValue(ref localValue, ref errorString) == true)
          {
            value = localValue;
          }
        }
        
        return value;
      }
    }

    public bool IsLedActive
    {
      get => _isLedActive;
      set
      {
        _isLedActive = value;
        OnPropertyChanged(nameof(IsLedActive));
      }
    }

    public bool IsNone
    {
      get => _isNone;
      set
      {
        _isNone = value;
        OnPropertyChanged(nameof(IsNone));
      }
    }

    public bool IsFunctionalitySettingsVisible
    {
      get => _isFunctionalitySettingsVisible;
      set
      {
        _isFunctionalitySettingsVisible = value;
        OnPropertyChanged(nameof(IsFunctionalitySettingsVisible));
      }
    }

    public bool IsFunctionalityWithSettings
    {
      get => _isFunctionalityWithSettings;
      set
      {
        _isFunctionalityWithSettings = value;
        OnPropertyChanged(nameof(IsFunctionalityWithSettings));
      }
    }

    /// <summary>
    /// Recomputed on every read from FunctionalityValue; a value of 26 gives true.
    /// </summary>
    public bool IsTouchProbeFunctionalityWithSettings => FunctionalityValue == (long)EPredefinedFunctionality.TouchProbe;

    /// <summary>
    /// Showing or hiding the child view models follows the selection; their success results are
    /// dropped here.
    /// </summary>
    public bool IsSelected
    {
      get => _isSelected;
      set
      {
        _isSelected = value;

        if (_isSelected)
        {
          ShowSubViewModels();
        }
        else
        {
          HideSubViewModels();
        }
      }
    }

    public bool IsRisingEdge
    {
      get => _isRisingEdge;
      set
      {
        _isRisingEdge = value;
        OnPropertyChanged(nameof(IsRisingEdge));
      }
    }

    public string LogicState
    {
      get => _logicState;
      set
      {
        _logicState = value;
        OnPropertyChanged(nameof(LogicState));
      }
    }

    public string State
    {
      get => _state;
      set
      {
        _state = value;
        OnPropertyChanged(nameof(State));
      }
    }

    public bool IsEnabled
    {
      get => _isEnabled;
      set
      {
        _isEnabled = value;
        OnPropertyChanged(nameof(IsEnabled));
      }
    }
    
    public bool IsRowVisible
    {
      get => _isRowVisible;
      set
      {
        _isRowVisible = value;
        OnPropertyChanged(nameof(IsRowVisible));
      }
    }

    /// <summary>
    /// Set by the owner of the row; both the polarity combo box and the ResetAllFunctionalities
    /// command call into it.
    /// </summary>
    public Action<RoutedEventArgs> ResetAllFunctionalitiesAction { get; set; }

    private IAxisInfo AxisInfo => _axisProxy?.AxisInfo;
    
    public ICommand ToggleSettingsVisibility => _toggleSettingsVisibility ?? (_toggleSettingsVisibility = new DelegateCommand<RoutedEventArgs>(OnToggleSettingsVisibility, e => true));
    
    public ICommand RowSelectionCommand => _rowSelectionCommand ?? (_rowSelectionCommand = new DelegateCommand<RoutedEventArgs>(OnRowSelectionCommand, e => true));

    public ICommand FunctionalitySelectionChanged => _functionalitySelectionChanged ?? (_functionalitySelectionChanged = new DelegateCommand<RoutedEventArgs>(OnFunctionalitySelectionChanged, e => true));

    /// <summary>
    /// The command is built on first access with whatever ResetAllFunctionalitiesAction holds at
    /// that moment.
    /// </summary>
    public ICommand ResetAllFunctionalities => _resetAllFunctionalities ?? (_resetAllFunctionalities = new DelegateCommand<RoutedEventArgs>(ResetAllFunctionalitiesAction, e => true));
    
    /// <summary>
    /// Unknown, Paused and Offline disable the row; any other status enables it.
    /// </summary>
    private void UpdateControl(CommunicationStatus communicationStatus)
    {
      if (CommunicationStatus.Unknown == communicationStatus || CommunicationStatus.Paused == communicationStatus || CommunicationStatus.Offline == communicationStatus)
      {
        IsEnabled = false;
      }
      else
      {
        IsEnabled = true;
      }
    }

    /// <summary>
    /// Handles this object's own PropertyChanged events. A Functionality change raises
    /// IsFunctionalityWithSettings, which comes back through here and then raises
    /// IsTouchProbeFunctionalityWithSettings, so one change updates the whole chain of dependent
    /// bindings.
    /// </summary>
    private void OnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs args)
    {
      string propertyName = args.PropertyName;
      
      if (propertyName == nameof(Functionality))
      {
        OnFunctionalityChanged(sender, args);
      }
      else if (propertyName == nameof(IsFunctionalityWithSettings))
      {
        OnIsFunctionalityWithSettingsChanged(sender, args);
      }
    }

    private void OnFunctionalityChanged(object sender, System.ComponentModel.PropertyChangedEventArgs args)
    {
      OnPropertyChanged(nameof(FunctionalityRange));
      OnPropertyChanged(nameof(FunctionalityValue));
      OnPropertyChanged(nameof(IsFunctionalityWithSettings));
    }
    
    private void OnIsFunctionalityWithSettingsChanged(object sender, System.ComponentModel.PropertyChangedEventArgs args)
    {
      OnPropertyChanged(nameof(IsTouchProbeFunctionalityWithSettings));
    }
    
    private void OnRowSelectionCommand(RoutedEventArgs e)
    {
      FindAndSelectActualListBoxItemInVisualTree(e);
    }
    
    /// <summary>
    /// Takes the logic state as an enum display string; LogicState keeps its old text when the read
    /// fails.
    /// </summary>
    private void OnLogicStateStructVariableChanged(object sender, GenericEventArgs<ConfigurationFile.EddFile.ParameterDictionary.Interfaces.IParameterModel> args)
    {
      string errorString = string.Empty;
      string logicState = string.Empty;

      if (args.Parameter?.GetValue(ref logicState, ref errorString, ValueFormat.Enum) == true)
      {
        LogicState = logicState;
      }
    }

    /// <summary>
    /// Polarity value 0 maps to a rising edge; for example 0 gives IsRisingEdge true and 1 gives
    /// false.
    /// </summary>
    private void OnPolarityStructVariableChanged(object sender, GenericEventArgs<ConfigurationFile.EddFile.ParameterDictionary.Interfaces.IParameterModel> args)
    {
      ConfigurationFile.EddFile.ParameterDictionary.Interfaces.IParameterModel polarity = args?.Parameter;

      if (polarity != null)
      {
        string errorString = string.Empty;
        long value = 0;

        if (polarity.GetValue(ref value, ref errorString))
        {
          IsRisingEdge = (value == 0);
        }
      }
    }

    /// <summary>
    /// Runs when the functionality parameter changes on the device side. It updates the None and
    /// settings flags and the displayed name, then reconnects the state variable for the new
    /// functionality and restarts its auto-update, and finally makes the sibling rows rebuild their
    /// lists.
    /// </summary>
    private void OnFunctionalitySelectionChanged(object sender, GenericEventArgs<ConfigurationFile.EddFile.ParameterDictionary.Interfaces.IParameterModel> args)
    {
      if (args != null)
      {
        ConfigurationFile.EddFile.ParameterDictionary.Interfaces.IParameterModel parameter = args.Parameter;

        if (parameter != null)
        {
          string errorString = string.Empty;
          long value = 0;

          if (parameter.GetValue(ref value, ref errorString))
          {
            SetVisibilityState(value);
          }
          
          string functionalitySelection = string.Empty;

          if (parameter.GetValue(ref functionalitySelection, ref errorString, ValueFormat.Enum))
          {
            Functionality = functionalitySelection;
          }
        }
        
        // The state variable depends on the selected functionality, so it has to be reconnected
        // before the state can be shown again.
        InitStateConnection();
        AutoUpdateState(true);
        
        UpdateSiblingFunctionalities();
      }
    }

    /// <summary>
    /// Runs when the user picks an entry in the selector. The new name is shown at once and then
    /// written to the device; if the write fails the previous name is put back. Picking the current
    /// name again writes nothing and only refreshes the sibling lists.
    /// </summary>
    private void OnFunctionalitySelectionChanged(RoutedEventArgs e)
    {
      if (e?.Source is Selector functionalitySelector)
      {
        string selectedFunctionality = functionalitySelector.SelectedValue as string;
        
        if (selectedFunctionality != null && !string.IsNullOrEmpty(selectedFunctionality))
        {
          // Kept so ResetFunctionality can restore the displayed name after a failed write.
          string currentFunctionality = Functionality;
          
          if (selectedFunctionality != Functionality)
          {
            Functionality = selectedFunctionality;

            if (!SetFunctionality(selectedFunctionality))
            {
              ResetFunctionality(currentFunctionality);
            }
          }
          else
          {
            UpdateSiblingFunctionalities();
          }
        }
      }
    }

    /// <summary>
    /// Also selects the surrounding list box item, so toggling the settings of a row makes that row
    /// the selected one.
    /// </summary>
    private void OnToggleSettingsVisibility(RoutedEventArgs e)
    {
      IsFunctionalitySettingsVisible = !IsFunctionalitySettingsVisible;
      FindAndSelectActualListBoxItemInVisualTree(e);
    }
    
    /// <summary>
    /// Shows the state as enum text and drives the LED from the numeric value of the same
    /// parameter; nothing changes when the text read fails.
    /// </summary>
    private void OnStateStructVariableChanged(object sender, GenericEventArgs<ConfigurationFile.EddFile.ParameterDictionary.Interfaces.IParameterModel> args)
    {
      string errorString = string.Empty;
      string state = string.Empty;
      ConfigurationFile.EddFile.ParameterDictionary.Interfaces.IParameterModel stateParameter = args?.Parameter;

      if (stateParameter != null && stateParameter.GetValue(ref state, ref errorString, ValueFormat.Enum))
      {
        State = state;
        UpdateActivityLed(stateParameter);
      }
    }

    private void OnCommunicationStateChanged(object sender, CommunicationStatusChangedEventArgs args)
    {
      UpdateControl(args.NewStatus);
    }

    private void OnResetAllFunctionalities(RoutedEventArgs e)
    {
      ResetAllFunctionalitiesAction?.Invoke(e);
    }

    private void OnSensor2TypeVariableChanged(object sender, GenericEventArgs<ConfigurationFile.EddFile.ParameterDictionary.Interfaces.IParameterModel> args)
    {
      UpdateDigitalInputVisibility();
    }
    
    private void OnDigitalIncrementalEncoder2IndexVariableChanged(object sender, GenericEventArgs<ConfigurationFile.EddFile.ParameterDictionary.Interfaces.IParameterModel> e)
    {
      UpdateDigitalInputVisibility();
    }
    
    private void OnAnalogIncrementalEncoderIndexVariableChanged(object sender, GenericEventArgs<ConfigurationFile.EddFile.ParameterDictionary.Interfaces.IParameterModel> e)
    {
      UpdateDigitalInputVisibility();
    }

    /// <summary>
    /// Example: 255 sets IsNone true and IsFunctionalityWithSettings false; 26 sets IsNone false
    /// and IsFunctionalityWithSettings true; any other value clears both.
    /// </summary>
    private void SetVisibilityState(long functionalityValue)
    {
      IsNone = (functionalityValue == (long)EPredefinedFunctionality.NoFunctionality);
      IsFunctionalityWithSettings = (functionalityValue == (long)EPredefinedFunctionality.TouchProbe);
    }

    /// <summary>
    /// Walks up the visual tree from the element that raised the event until it reaches a
    /// ListBoxItem, then selects it. Clicks inside a row's controls therefore still select the row.
    /// If no ListBoxItem lies above the element, nothing is selected.
    /// </summary>
    private void FindAndSelectActualListBoxItemInVisualTree(RoutedEventArgs e)
    {
      if (e != null)
      {
        DependencyObject visualSource = e.OriginalSource as DependencyObject;
        
        while (!(visualSource is ListBoxItem) && visualSource != null)
        {
          visualSource = VisualTreeHelper.GetParent(visualSource) as FrameworkElement;
        }

        if (visualSource != null)
        {
          SetRowSelection(visualSource as ListBoxItem);
        }
      }
    }

    private void SetRowSelection(ListBoxItem item)
    {
      if (item != null)
      {
        item.IsSelected = true;
      }
    }
    
    /// <summary>
    /// Writes the functionality by its display name and returns true only when the write succeeds;
    /// on success the sibling rows rebuild their lists so they stop offering the taken name.
    /// </summary>
    private bool SetFunctionality(string functionality)
    {
      bool success = false;
      
      if (_functionalityConnection != null && !string.IsNullOrEmpty(functionality) && _functionalityConnection.SetValue(functionality))
      {
        UpdateSiblingFunctionalities();
        success = true;
      }

      return success;
    }
    
    private void ResetFunctionality(string functionality)
    {
      Functionality = functionality;
    }
    
    /// <summary>
    /// Does one read in Online access mode and then goes back to Cache mode, which every other read
    /// of this connection uses; the value read is discarded.
    /// </summary>
    private void ReadFunctionalityOnline()
    {
      long value = 0;
      string errorString = string.Empty;

      if (_functionalityConnection != null)
      {
        _functionalityConnection.ReadAccessMode = ReadAccessMode.Online;
        _functionalityConnection.GetValue(ref value, ref errorString);
        _functionalityConnection.ReadAccessMode = ReadAccessMode.Cache;
      }
    }
    
    /// <summary>
    /// Reference comparison skips this row, so only the other rows in the parent's list are
    /// refreshed. Nothing happens when the parent is not a DigitalInputsPanelViewModel.
    /// </summary>
    private void UpdateSiblingFunctionalities()
    {
      DigitalInputsPanelViewModel parentViewModel = Parent as DigitalInputsPanelViewModel;
      
      if (parentViewModel != null)
      {
        foreach (DigitalInputRowViewModel rowViewModel in parentViewModel.RowViewModelsList)
        {
          if (!rowViewModel.Equals(this))
          {
            rowViewModel.UpdateFunctionalities();
          }
        }
      }
    }

    /// <summary>
    /// The row is visible by default and is hidden only when the sensor info reports this input as
    /// used by the second sensor with the current type and index setting.
    /// </summary>
    private void UpdateDigitalInputVisibility()
    {
      bool digitalInputVisibility = true;
      DigitalInputOutputSensorInfo sensorInfo = CreateSensorInfo();

      if (sensorInfo != null)
      {
        int sensor2Type = GetSensor2Type();
        bool sensorWithIndex = IsSensorWithIndex(sensor2Type);
      
        // check if this is used for sensor2Type
        if (sensorInfo.IsDigitalInputUsedForSensor2(Id, sensor2Type, sensorWithIndex))
        {
          digitalInputVisibility = false;
        }
      }

      IsRowVisible = digitalInputVisibility;
    }

    private DigitalInputOutputSensorInfo CreateSensorInfo()
    {
      return new DigitalInputOutputSensorInfo(GetDeviceName());
    }
    
    private string GetDeviceName()
    {
      string deviceName = string.Empty;

      if (_axisProxy != null)
      {
        deviceName = GetControllerDeviceName(_axisProxy.Controller);
      }

      return deviceName;
    }

    private string GetControllerDeviceName(ControllerProxy controller)
    {
      string deviceName = string.Empty;
      
      if (!string.IsNullOrEmpty(controller?.DeviceName))
      {
        deviceName = controller.DeviceName;
      }

      return deviceName;
    }

    /// <summary>
    /// Falls back to EUiSensor2Type.None when the variable is not connected or its read fails.
    /// </summary>
    private int GetSensor2Type()
    {
      int value = (int)UiSensorConfigDefinitions.EUiSensor2Type.None;
      long longValue = 0;
      string errorString = string.Empty;

      if (_sensor2TypeVariable != null && _sensor2TypeVariable.GetValue(ref longValue, ref errorString))
      {
        value = (int)longValue;
      }

      return value;
    }
    
    /// <summary>
    /// Only the two incremental encoder types consult an index setting; every other sensor type
    /// counts as without index.
    /// </summary>
    private bool IsSensorWithIndex(int sensor2Type)
    {
      bool sensorWithIndex = false;
      
      if (sensor2Type == (int)UiSensorConfigDefinitions.EUiSensor2Type.DigitalIncrementalEncoder2)
      {
        sensorWithIndex = IsDigitalIncEncoder2WithIndex();
      }
      else if (sensor2Type == (int)UiSensorConfigDefinitions.EUiSensor2Type.AnalogIncrementalEncoder)
      {
        sensorWithIndex = IsAnalogIncEncoderWithIndex();
      }

      return sensorWithIndex;
    }

    /// <summary>
    /// Defaults to true when the index setting cannot be read; otherwise any value above 0 means
    /// with index, so 0 gives false and 2 gives true.
    /// </summary>
    private bool IsDigitalIncEncoder2WithIndex()
    {
      bool withIndex = true;
      long value = 0;
      string errorString = string.Empty;

      if (_digitalIncrementalEncoder2IndexVariable != null && _digitalIncrementalEncoder2IndexVariable.GetValue(ref value, ref errorString))
      {
        withIndex = (value > 0);
      }

      return withIndex;
    }

    /// <summary>
    /// Same rule as the digital encoder check, using the analog incremental encoder's index
    /// variable.
    /// </summary>
    private bool IsAnalogIncEncoderWithIndex()
    {
      bool withIndex = true;
      long value = 0;
      string errorString = string.Empty;

      if (_analogIncrementalEncoderIndexVariable != null && _analogIncrementalEncoderIndexVariable.GetValue(ref value, ref errorString))
      {
        withIndex = (value > 0);
      }

      return withIndex;
    }
    
    /// <summary>
    /// Finds the unique id of the struct variable that holds the state for the current
    /// functionality. NoFunctionality succeeds with an empty id, which leaves the state variable
    /// disconnected. Any other value asks the digital input proxy for the id, and a failed read of
    /// the functionality gives false.
    /// </summary>
    private bool GetCurrentFunctionalityValueVariableId(out string variableUniqueId)
    {
      bool success = false;
      long functionality = 0;
      string errorString = string.Empty;
      variableUniqueId = string.Empty;
      
      if (_functionalityConnection != null && _functionalityConnection.GetValue(ref functionality, ref errorString))
      {
        if (_digitalInputProxy != null && functionality != (long)EPredefinedFunctionality.NoFunctionality)
        {
          success = _digitalInputProxy.GetFunctionalityValueVariableId(ref variableUniqueId, functionality);
        }
        else if (functionality == (long)EPredefinedFunctionality.NoFunctionality)
        {
          success = true;
        }
      }
      
      return success;
    }
    
    /// <summary>
    /// Rebuilds the offered list from the full enum range minus the entries that other rows already
    /// hold.
    /// </summary>
    private void UpdateFunctionalities()
    {
      FilterUsedDigitalInputs(FunctionalityRange, out List<string> filteredFunctionalities);
      Functionalities = filteredFunctionalities;
    }
    
    /// <summary>
    /// Removes from the given list, which is also returned, the name of every functionality a
    /// sibling row holds, apart from no functionality. The limit switch pairs are then handled as
    /// one slot each. With no DigitalInputsPanelViewModel parent the list comes back unfiltered.
    /// </summary>
    private void FilterUsedDigitalInputs(List<string> functionalities, out List<string> result)
    {
      result = functionalities;
      DigitalInputsPanelViewModel digitalInputsViewModel = Parent as DigitalInputsPanelViewModel;
      
      if (digitalInputsViewModel != null)
      {
        foreach (DigitalInputRowViewModel rowViewModel in digitalInputsViewModel.RowViewModelsList)
        {
          if (!rowViewModel.Equals(this) && rowViewModel.FunctionalityValue != (long)EPredefinedFunctionality.NoFunctionality)
          {
            // Removal is by the sibling's displayed name, so it only works when that name matches
            // an entry of this row's range.
            result?.Remove(rowViewModel.Functionality);
          }
        }
        
        // Example: when a sibling holds NegativeLimitSwitchWithoutErrors, this row loses both
        // negative limit switch names, not just the one the sibling holds.
        MutualFunctionalityExclusion(result, digitalInputsViewModel, 
          (long) EPredefinedFunctionality.NegativeLimitSwitch, (long) EPredefinedFunctionality.NegativeLimitSwitchWithoutErrors);
        MutualFunctionalityExclusion(result, digitalInputsViewModel, 
          (long) EPredefinedFunctionality.PositiveLimitSwitch, (long) EPredefinedFunctionality.PositiveLimitSwitchWithoutErrors);
      }
    }

    /// <summary>
    /// When any other row holds either of the two values, the display names of both values are
    /// removed from the list; names that GetFunctionality cannot resolve are left alone.
    /// </summary>
    private void MutualFunctionalityExclusion(List<string> functionalities, DigitalInputsPanelViewModel digitalInputsViewModel, long firstFunctionality, long secondFunctionality)
    {
      foreach (DigitalInputRowViewModel rowViewModel in digitalInputsViewModel.RowViewModelsList)
      {
        if (!rowViewModel.Equals(this))
        {
          if (rowViewModel.FunctionalityValue == firstFunctionality || rowViewModel.FunctionalityValue == secondFunctionality)
          {
            if (functionalities != null)
            {
              string functionality;

              if (GetFunctionality(firstFunctionality, out functionality))
              {
                functionalities.Remove(functionality);
              }

              if (GetFunctionality(secondFunctionality, out functionality))
              {
                functionalities.Remove(functionality);
              }
            }
          }
        }
      }
    }
    
    /// <summary>
    /// Maps a numeric functionality to its display name using the two enum ranges of the
    /// connection, which must have the same length and are matched by position. Example: values [0,
    /// 1, 255] with names [a, b, c] turn 1 into "b". No match leaves an empty name and returns
    /// false.
    /// </summary>
    private bool GetFunctionality(long functionalityValue, out string functionality)
    {
      bool success = false;
      functionality = string.Empty;
      List<long> functionalityValueRange = new List<long>();
      List<string> functionalityRange = new List<string>();
      
      if (_functionalityConnection != null && _functionalityConnection.GetEnumRange(ref functionalityValueRange) 
        && _functionalityConnection != null && _functionalityConnection.GetEnumRange(ref functionalityRange) &&
        functionalityRange.Count == functionalityValueRange.Count)
      {
        for (int index = 0; index < functionalityValueRange.Count; index++)
        {
          if (functionalityValueRange[index] == functionalityValue)
          {
            functionality = functionalityRange[index];
            success = true;
            break;
          }
        }
      }
      
      return success;
    }
    
    /// <summary>
    /// Rebuilds the offered list, updates the None and settings flags from the numeric value, and
    /// shows the current name; each step is skipped when its read fails.
    /// </summary>
    private void UpdateFunctionalitySelection()
    {
      string errorString = string.Empty;
      UpdateFunctionalities();

      if (_functionalityConnection != null)
      {
        long value = 0;
        
        if (_functionalityConnection.GetValue(ref value, ref errorString))
        {
          SetVisibilityState(value);
        }
        
        string functionality;

        if (GetFunctionalitySelection(out functionality))
        {
          Functionality = functionality;
        }
      }
    }

    private bool GetFunctionalitySelection(out string functionalitySelection)
    {
      bool success = false;
      functionalitySelection = string.Empty;
      
      if (_functionalityConnection != null)
      {
        string errorString = string.Empty;
        string selection = string.Empty;
        
        if (_functionalityConnection.GetValue(ref selection, ref errorString, ValueFormat.Enum))
        {
          functionalitySelection = selection;
          success = true;
        }
      }

      return success;
    }
    
    /// <summary>
    /// The address comes from the digital input proxy's functionality selection parameter; both
    /// parts stay 0 and the result is false when that parameter is missing.
    /// </summary>
    private bool GetFunctionalitySelectionAddress(out ushort index, out byte subIndex)
    {
      bool success = false;
      index = 0;
      subIndex = 0;
      
      if (_digitalInputProxy?.FunctionalitySelectionParameter != null)
      {
        index = _digitalInputProxy.FunctionalitySelectionParameter.Index;
        subIndex = _digitalInputProxy.FunctionalitySelectionParameter.SubIndex;
        success = true;
      }

      return success;
    }

    private void UpdatePolarity()
    {
      string errorString = string.Empty;
      long value = 0;

      if (_polarityStructVariable != null && _polarityStructVariable.GetValue(ref value, ref errorString))
      {
        IsRisingEdge = (value == 0);
      }
    }

    private void UpdateLogicState()
    {
      string errorString = string.Empty;
      string logicState = string.Empty;

      if (_logicStateStructVariable != null && _logicStateStructVariable.GetValue(ref logicState, ref errorString, ValueFormat.Enum))
      {
        LogicState = logicState;
      }
    }

    /// <summary>
    /// Only a value of exactly 1 lights the LED; a null parameter or a failed read leaves the value
    /// at 0, so the LED is off.
    /// </summary>
    private void UpdateActivityLed(ConfigurationFile.EddFile.ParameterDictionary.Interfaces.IParameterModel state)
    {
      string errorString = string.Empty;
      long value = 0;

      if (state != null)
      {
        state.GetValue(ref value, ref errorString);
      }

      IsLedActive = (value == 1);
    }

    private void UpdateState()
    {
      string errorString = string.Empty;
      string state = string.Empty;
      
      if (_stateStructVariable != null && _stateStructVariable.GetValue(ref state, ref errorString, ValueFormat.Enum))
      {
        State = state;
      }
    }

    /// <summary>
    /// Parameters are connected only in Maximized mode; in any other mode this goes straight to
    /// creating the touch probe view model, initializing children (which also only act in Maximized
    /// mode) and the base initialization. A failed connection skips all of these and returns false.
    /// </summary>
    public override bool Initialize(object source, UiElementInitializeMode mode)
    {
      bool success = true;

      if (UiElementInitializeMode.Maximized == mode)
      {
        success = ConnectViewModelParameters();
      }

      if (success)
      {
        CreateTouchProbeMessageViewModel();
        InitializeSubViewModels(source, mode);
      }

      if (success)
      {
        success = base.Initialize(source, mode);
      }

      return success;
    }
    
    /// <summary>
    /// Writes the localized no functionality label by name; nothing is written before the
    /// functionality connection exists.
    /// </summary>
    public void SetNoFunctionality()
    {
      if (_functionalityConnection != null)
      {
        SetFunctionality(_noFunctionality);
      }
    }
    
    /// <summary>
    /// Connects the parameters in a fixed order and stops at the first failure. The functionality
    /// connection has to come before the state connection, because the state variable is chosen by
    /// the current functionality.
    /// </summary>
    private bool ConnectViewModelParameters()
    {
      bool success = InitLogicStateConnection();

      if (success)
      {
        success = InitPolarityConnection();
      }

      if (success)
      {
        success = InitFunctionalityConnection();
      }

      if (success)
      {
        success = InitStateConnection();
      }

      if (success)
      {
        success = InitSensorConfigurationConnection();
      }

      if (success)
      {
        success = InitIncrementalEncoder2TypeConnection();
      }

      if (success)
      {
        success = InitAnalogIncrementalEncoder2TypeConnection();
      }

      return success;
    }

    private void InitCommunicationStatus()
    {
      UpdateControl(_statusManager.CommunicationStatus);
    }

    /// <summary>
    /// The handler on the axis keeps IsEnabled in step with the communication status; the
    /// PropertyChanged handler drives the dependent functionality properties.
    /// </summary>
    private void InitEvents()
    {
      _axisProxy.CommunicationStateChanged += OnCommunicationStateChanged;
      PropertyChanged += OnPropertyChanged;
    }

    private void InitializeSubViewModels(object source, UiElementInitializeMode mode)
    {
      if (mode == UiElementInitializeMode.Maximized)
      {
        foreach (UiElementViewModel subViewModels in _subViewModelList)
        {
          subViewModels.Initialize(source, mode);
        }
      }
    }

    /// <summary>
    /// Connects the logic state parameter at the address given by the drive definitions, then takes
    /// the struct variable named by the digital input's StateParameter. Success needs both steps; a
    /// missing model or struct variable returns false with the parameter still connected.
    /// </summary>
    private bool InitLogicStateConnection()
    {
      CommunicationModel.Definitions.DcsDeviceDrive deviceDrive = AxisInfo.DcsDeviceDrive;
      bool success = false;
      
      if (_connectionManager != null)
      {
        success = _connectionManager.ConnectParameter(deviceDrive.DigitalInputPropertiesLogicState.Index, deviceDrive.DigitalInputPropertiesLogicState.SubIndex, out _logicStateConnection);
      }

      if (success)
      {
        success = false;
        ConfigurationFile.EddFile.ParameterDictionary.Interfaces.IParameterModel logicStateModel = _digitalInputProxy?.StateParameter;
        
        if (logicStateModel != null && GetConnectedStructVariable(logicStateModel, _logicStateConnection, out _logicStateStructVariable))
        {
          _logicStateStructVariable.ReadAccessMode = ReadAccessMode.Cache;
          _logicStateStructVariable.Changed += OnLogicStateStructVariableChanged;
          
          success = true;
        }
      }

      return success;
    }
    
    /// <summary>
    /// Same steps as the logic state connection, using the polarity parameter, and it also binds
    /// the polarity combo box to the struct variable.
    /// </summary>
    private bool InitPolarityConnection()
    {
      CommunicationModel.Definitions.DcsDeviceDrive deviceDrive = AxisInfo.DcsDeviceDrive;
      bool success = false;
      
      if (_connectionManager != null)
      {
        success = _connectionManager.ConnectParameter(deviceDrive.DigitalInputPropertiesPolarity.Index, deviceDrive.DigitalInputPropertiesPolarity.SubIndex, out _polarityConnection);
      }
      
      if (success)
      {
        success = false;
        ConfigurationFile.EddFile.ParameterDictionary.Interfaces.IParameterModel polarityModel = _digitalInputProxy.PolarityParameter;
        
        if (polarityModel != null && GetConnectedStructVariable(polarityModel, _polarityConnection, out _polarityStructVariable))
        {
          _polarityStructVariable.ReadAccessMode = ReadAccessMode.Cache;
          _polarityStructVariable.Changed += OnPolarityStructVariableChanged;
          PolarityViewModel.InitModel(_polarityStructVariable);

          success = true;
        }
      }

      return success;
    }
    
    /// <summary>
    /// Fails when no selection parameter is defined for this input. After connecting, one online
    /// read is done before the Changed handler is attached.
    /// </summary>
    private bool InitFunctionalityConnection()
    {
      bool success = false;
      ushort index;
      byte subIndex;
      
      if (_connectionManager != null && GetFunctionalitySelectionAddress(out index, out subIndex))
      {
        success = _connectionManager.ConnectParameter(index, subIndex, out _functionalityConnection);
      }

      if (success)
      {
        ReadFunctionalityOnline();
        _functionalityConnection.Changed += OnFunctionalitySelectionChanged;
      }

      return success;
    }

    /// <summary>
    /// Connects the drive's digital inputs parameter only the first time, then on every call drops
    /// the previous state variable and connects the one for the current functionality. When there
    /// is no id, as for no functionality, or the connect fails, the variable stays null and State
    /// is cleared. The result is that of the id lookup, so a missing struct variable still counts
    /// as success.
    /// </summary>
    private bool InitStateConnection()
    {
      CommunicationModel.Definitions.DcsCanOpenDrive deviceDrive = AxisInfo.DcsCanOpenDrive;
      bool success = false;
        
      if (_connectionManager != null && _stateConnection == null && _connectionManager.ConnectParameter(deviceDrive.DigitalInputs.Index, deviceDrive.DigitalInputs.SubIndex, out _stateConnection))
      {
        _stateConnection.ReadAccessMode = ReadAccessMode.Cache;
      }

      if (_stateConnection != null)
      {
        if (_stateStructVariable != null)
        {
          _stateStructVariable.Changed -= OnStateStructVariableChanged;
          _axisProxy?.DisconnectStructVariable(_stateStructVariable);
          _stateStructVariable = null;
        }

        string variableUniqueId;
        success = GetCurrentFunctionalityValueVariableId(out variableUniqueId);
      
        if (success && !string.IsNullOrEmpty(variableUniqueId) && _axisProxy.ConnectStructVariable(_stateConnection, variableUniqueId, out _stateStructVariable) 
                                                   && _stateStructVariable != null)
        {
          _stateStructVariable.ReadAccessMode = ReadAccessMode.Cache;
          _stateStructVariable.Changed += OnStateStructVariableChanged;
        }
        else
        {
          _stateStructVariable = null;
          State = string.Empty;
        }
      }

      return success;
    }

    /// <summary>
    /// Fails unless both the sensor configuration parameter and its second sensor type member
    /// connect; the member's Changed event re-evaluates row visibility.
    /// </summary>
    private bool InitSensorConfigurationConnection()
    {
      bool success = false;
      CommunicationModel.Definitions.DcsDeviceDrive deviceDrive = AxisInfo.DcsDeviceDrive;

      if (_connectionManager != null && _connectionManager.ConnectParameter(deviceDrive.SensorsConfiguration.Index, deviceDrive.SensorsConfiguration.SubIndex, out _sensorConfigurationConnection))
      {
        _sensorConfigurationConnection.ReadAccessMode = ReadAccessMode.Cache;

        if (_connectionManager.ConnectStructVariable(_sensorConfigurationConnection, "SSensorConfigBits_Sensor2Type", out _sensor2TypeVariable))
        {
          _sensor2TypeVariable.ReadAccessMode = ReadAccessMode.Cache;
          _sensor2TypeVariable.Changed += OnSensor2TypeVariableChanged;
          success = true;
        }
      }

      return success;
    }
    
    /// <summary>
    /// Returns true whenever a connection manager exists, even if the encoder parameter or its
    /// index member cannot be connected; visibility then treats the index as present.
    /// </summary>
    private bool InitIncrementalEncoder2TypeConnection()
    {
      bool success = false;
      CommunicationModel.Definitions.DcsDeviceDrive deviceDrive = AxisInfo.DcsDeviceDrive;

      if (_connectionManager != null)
      {
        if (_connectionManager.ConnectParameter(deviceDrive.DigitalIncrementalEncoder2Type.Index, deviceDrive.DigitalIncrementalEncoder2Type.SubIndex, out _digitalIncrementalEncoder2Type))
        {
          _digitalIncrementalEncoder2Type.ReadAccessMode = ReadAccessMode.Cache;

          if (_connectionManager.ConnectStructVariable(_digitalIncrementalEncoder2Type, "SIncEncoderType_Index", out _digitalIncrementalEncoder2IndexVariable))
          {
            _digitalIncrementalEncoder2IndexVariable.ReadAccessMode = ReadAccessMode.Cache;
            _digitalIncrementalEncoder2IndexVariable.Changed += OnDigitalIncrementalEncoder2IndexVariableChanged;
          }
        }

        success = true;
      }

      return success;
    }
    
    /// <summary>
    /// Same rule as the digital encoder connection: a missing analog encoder parameter does not
    /// fail initialization.
    /// </summary>
    private bool InitAnalogIncrementalEncoder2TypeConnection()
    {
      bool success = false;
      CommunicationModel.Definitions.DcsDeviceDrive deviceDrive = AxisInfo.DcsDeviceDrive;

      if (_connectionManager != null)
      {
        if (_connectionManager.ConnectParameter(deviceDrive.AnalogIncrementalEncoderType.Index, deviceDrive.AnalogIncrementalEncoderType.SubIndex, out _analogIncrementalEncoderType))
        {
          _analogIncrementalEncoderType.ReadAccessMode = ReadAccessMode.Cache;

          if (_connectionManager.ConnectStructVariable(_analogIncrementalEncoderType, "SAnalogIncEncoderType_Index", out _analogIncrementalEncoderIndexVariable))
          {
            _analogIncrementalEncoderIndexVariable.ReadAccessMode = ReadAccessMode.Cache;
            _analogIncrementalEncoderIndexVariable.Changed += OnAnalogIncrementalEncoderIndexVariableChanged;
          }
        }

        success = true;
      }

      return success;
    }

    /// <summary>
    /// Connects the struct variable named by the model's UniqueId through the axis proxy and
    /// switches it to Cache reads; connectedStructVariable is null whenever false is returned.
    /// </summary>
    private bool GetConnectedStructVariable(ConfigurationFile.EddFile.ParameterDictionary.Interfaces.IParameterModel model, 
      ViewConnectedParameterProxy viewConnectedParameter, out ViewConnectedStructVariableProxy connectedStructVariable)
    {
      bool success = false;
      string uniqueId = model.UniqueId;
      connectedStructVariable = null;

      if (viewConnectedParameter != null && _axisProxy != null && _axisProxy.ConnectStructVariable(viewConnectedParameter, uniqueId, out connectedStructVariable) && connectedStructVariable != null)
      {
        connectedStructVariable.ReadAccessMode = ReadAccessMode.Cache;
        success = true;
      }

      return success;
    }
    
    /// <summary>
    /// Disconnects parameters only in Maximized mode, matching Initialize, and then releases the
    /// children and the base.
    /// </summary>
    public override bool Release(object source, UiElementInitializeMode mode)
    {
      if (UiElementInitializeMode.Maximized == mode)
      {
        DisconnectViewModelParameters();
      }

      ReleaseSubViewModels(source, mode);

      return base.Release(source, mode);
    }
    
    /// <summary>
    /// The state connection is released first, detaching its handler before its struct variable
    /// goes away; the other connections follow in turn.
    /// </summary>
    private void DisconnectViewModelParameters()
    {
      if (_connectionManager != null)
      {
        ReleaseStateConnection();
      }

      if (_connectionManager != null)
      {
        ReleaseFunctionalityConnection();
      }

      if (_connectionManager != null)
      {
        ReleasePolarityConnection();
      }

      if (_connectionManager != null)
      {
        ReleaseLogicStateConnection();
      }

      if (_connectionManager != null)
      {
        ReleaseSensorConfigurationConnection();
      }
      
      if (_connectionManager != null)
      {
        ReleaseIncrementalEncoder2TypeConnection();
      }

      if (_connectionManager != null)
      {
        ReleaseAnalogIncrementalEncoderTypeConnection();
      }
    }

    /// <summary>
    /// The struct variable is disconnected through the axis proxy, which also connected it, before
    /// its parameter is disconnected.
    /// </summary>
    private void ReleaseLogicStateConnection()
    {
      if (_axisProxy != null && _logicStateStructVariable != null)
      {
        _axisProxy.DisconnectStructVariable(_logicStateStructVariable);
      }

      if (_connectionManager != null)
      {
        _connectionManager.DisconnectParameter(_logicStateConnection);
        _logicStateConnection = null;
      }
    }

    private void ReleasePolarityConnection()
    {
      if (_axisProxy != null && _polarityStructVariable != null)
      {
        _axisProxy.DisconnectStructVariable(_polarityStructVariable);
      }

      if (_connectionManager != null)
      {
        _connectionManager.DisconnectParameter(_polarityConnection);
        _polarityConnection = null;
      }
    }

    private void ReleaseFunctionalityConnection()
    {
      if (_connectionManager != null)
      {
        _connectionManager.DisconnectParameter(_functionalityConnection);
        _functionalityConnection = null;
      }
    }

    private void ReleaseStateConnection()
    {
      if (_axisProxy != null && _stateStructVariable != null)
      {
        _stateStructVariable.Changed -= OnStateStructVariableChanged;
        _axisProxy.DisconnectStructVariable(_stateStructVariable);
        _stateStructVariable = null;
      }

      if (_connectionManager != null)
      {
        _connectionManager.DisconnectParameter(_stateConnection);
        _stateConnection = null;
      }
    }

    /// <summary>
    /// These struct variables were connected through the connection manager, so they are
    /// disconnected there too, each before its parent parameter.
    /// </summary>
    private void ReleaseSensorConfigurationConnection()
    {
      if (_connectionManager != null)
      {
        _connectionManager.DisconnectStructVariable(_sensor2TypeVariable);
        _sensor2TypeVariable = null;
        _connectionManager.DisconnectParameter(_sensorConfigurationConnection);
        _sensorConfigurationConnection = null;
      }
    }

    private void ReleaseIncrementalEncoder2TypeConnection()
    {
      if (_connectionManager != null)
      {
        _connectionManager.DisconnectStructVariable(_digitalIncrementalEncoder2IndexVariable);
        _digitalIncrementalEncoder2IndexVariable = null;
        _connectionManager.DisconnectParameter(_digitalIncrementalEncoder2Type);
        _digitalIncrementalEncoder2Type = null;
      }
    }

    private void ReleaseAnalogIncrementalEncoderTypeConnection()
    {
      if (_connectionManager != null)
      {
        _connectionManager.DisconnectStructVariable(_analogIncrementalEncoderIndexVariable);
        _analogIncrementalEncoderIndexVariable = null;
        _connectionManager.DisconnectParameter(_analogIncrementalEncoderType);
        _analogIncrementalEncoderType = null;
      }
    }

    private void ReleaseSubViewModels(object source, UiElementInitializeMode mode)
    {
      if (mode == UiElementInitializeMode.Maximized)
      {
        foreach (UiElementViewModel viewModel in _subViewModelList)
        {
          viewModel.Release(source, mode);
        }
      }
    }

    /// <summary>
    /// Starts auto-update for each connection in order and stops at the first failure. Each start
    /// also fills the bound properties from the cached values. Connections that are null return
    /// false, except the two encoder types, so the chain does not get past the logic state step
    /// without a Maximized Initialize. Visibility is evaluated last, once the sensor and encoder
    /// values are updating.
    /// </summary>
    public override bool Show()
    {
      bool success = base.Show();

      if (success)
      {
        success = AutoUpdateLogicState(true);
      }

      if (success)
      {
        success = AutoUpdatePolarity(true);
      }

      if (success)
      {
        success = AutoUpdateFunctionality(true);
      }
      
      if (success)
      {
        success = AutoUpdateState(true);
      }

      if (success)
      {
        success = AutoUpdateSensorConfiguration(true);
      }
      
      if (success)
      {
        success = AutoUpdateDigitalIncrementalEncoder2Type(true);
      }

      if (success)
      {
        success = AutoUpdateAnalogIncrementalEncoderType(true);
      }
      
      if (success)
      {
        success = ShowSubViewModels();
      }

      if (success)
      {
        UpdateDigitalInputVisibility();
      }
      
      return success;
    }

    /// <summary>
    /// Stops auto-update in the same order as Show starts it and stops at the first failure; the
    /// children are hidden only if every stop succeeded.
    /// </summary>
    public override bool Hide()
    {
      bool success = base.Hide();

      if (success)
      {
        success = AutoUpdateLogicState(false);
      }

      if (success)
      {
        success = AutoUpdatePolarity(false);
      }

      if (success)
      {
        success = AutoUpdateFunctionality(false);
      }

      if (success)
      {
        success = AutoUpdateState(false);
      }
      
      if (success)
      {
        success = AutoUpdateSensorConfiguration(false);
      }
      
      if (success)
      {
        success = AutoUpdateDigitalIncrementalEncoder2Type(false);
      }

      if (success)
      {
        success = AutoUpdateAnalogIncrementalEncoderType(false);
      }
      
      if (success)
      {
        success = HideSubViewModels();
      }

      return success;
    }

    /// <summary>
    /// Lets the panel rebuild this row's offered list from outside, for example after other rows
    /// have changed.
    /// </summary>
    public void Refresh()
    {
      UpdateFunctionalities();
    }
    
    /// <summary>
    /// Reads the cached value right after starting, so the display is filled before the first
    /// change event arrives.
    /// </summary>
    private bool AutoUpdateLogicState(bool start)
    {
      bool success = false;

      if (_logicStateConnection != null)
      {
        if (start)
        {
          success = _logicStateConnection.StartAutoUpdate(ViewConnectedParameterPriority.Low);
          UpdateLogicState();
        }
        else
        {
          success = _logicStateConnection.StopAutoUpdate();
        }
      }

      return success;
    }
    
    private bool AutoUpdatePolarity(bool start)
    {
      bool success = false;

      if (_polarityConnection != null)
      {
        if (start)
        {
          // The combo box data is loaded before auto-update starts, so its choices exist when the
          // first value arrives.
          PolarityViewModel.InitModelData();
          success = _polarityConnection.StartAutoUpdate(ViewConnectedParameterPriority.Low);
          UpdatePolarity();
        }
        else
        {
          success = _polarityConnection.StopAutoUpdate();
        }
      }

      return success;
    }

    private bool AutoUpdateFunctionality(bool start)
    {
      bool success = false;

      if (_functionalityConnection != null)
      {
        if (start)
        {
          // The offered list is rebuilt before the current selection is set, so the selector can
          // match the selected name.
          success = _functionalityConnection.StartAutoUpdate(ViewConnectedParameterPriority.Low);
          UpdateFunctionalities();
          UpdateFunctionalitySelection();
        }
        else
        {
          success = _functionalityConnection.StopAutoUpdate();
        }
      }

      return success;
    }
    
    private bool AutoUpdateState(bool start)
    {
      bool success = false;

      if (_stateConnection != null)
      {
        if (start)
        {
          success = _stateConnection.StartAutoUpdate(ViewConnectedParameterPriority.Low);
          UpdateState();
          // The LED is set from the state struct variable; when that variable is null the LED is
          // turned off.
          UpdateActivityLed(_stateStructVariable);
        }
        else
        {
          success = _stateConnection.StopAutoUpdate();
        }
      }

      return success;
    }

    private bool AutoUpdateSensorConfiguration(bool start)
    {
      bool success = false;
      
      if (_sensorConfigurationConnection != null)
      {
        if (start)
        {
          success = _sensorConfigurationConnection.StartAutoUpdate(ViewConnectedParameterPriority.Low);
        }
        else
        {
          success = _sensorConfigurationConnection.StopAutoUpdate();
        }
      }

      return success;
    }
    
    private bool AutoUpdateDigitalIncrementalEncoder2Type(bool start)
    {
      // A missing encoder type connection counts as success, so it never stops Show or Hide.
      bool success = true; // if not available -> not visible

      if (_digitalIncrementalEncoder2Type != null)
      {
        if (start)
        {
          success = _digitalIncrementalEncoder2Type.StartAutoUpdate(ViewConnectedParameterPriority.Low);
        }
        else
        {
          success = _digitalIncrementalEncoder2Type.StopAutoUpdate();
        }
      }
      
      return success;
    }
    
    private bool AutoUpdateAnalogIncrementalEncoderType(bool start)
    {
      bool success = true; // if not available -> not visible

      if (_analogIncrementalEncoderType != null)
      {
        if (start)
        {
          success = _analogIncrementalEncoderType.StartAutoUpdate(ViewConnectedParameterPriority.Low);
        }
        else
        {
          success = _analogIncrementalEncoderType.StopAutoUpdate();
        }
      }

      return success;
    }

    /// <summary>
    /// Created only once, so calling Initialize again does not add a second entry to the child
    /// list.
    /// </summary>
    private void CreateTouchProbeMessageViewModel()
    {
      if (_touchProbeMessageViewModel == null)
      {
        _touchProbeMessageViewModel = new TouchProbeMessageViewModel(_axisProxy);
        _subViewModelList.Add(_touchProbeMessageViewModel);
      }
    }

    /// <summary>
    /// Shows children in list order and returns false at the first failure; children after it are
    /// not shown.
    /// </summary>
    private bool ShowSubViewModels()
    {
      bool success = true;
      
      foreach (UiElementViewModel viewModel in _subViewModelList)
      {
        success = viewModel.Show();

        if (!success)
        {
          break;
        }
      }
      
      return success;
    }

    private bool HideSubViewModels()
    {
      bool success = true;
      
      foreach (UiElementViewModel viewModel in _subViewModelList)
      {
        success = viewModel.Hide();

        if (!success)
        {
          break;
        }
      }
      
      return success;
    }
  }
}
