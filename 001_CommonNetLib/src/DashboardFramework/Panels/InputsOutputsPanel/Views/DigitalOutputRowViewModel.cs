namespace CommonNetLib.DashboardFramework.Panels.InputsOutputsPanel.Views
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;
    using System.Windows.Media;
    using CommonNetLib.Common;
    using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Classes;
    using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Interfaces;
    using CommonNetLib.DashboardFramework.BaseClasses.UiElement;
    using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;
    using CommonNetLib.DashboardFramework.Controls;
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

    /// <summary>
    ///		The view model of a single digital output row.
    /// </summary>
    public class DigitalOutputRowViewModel : UiElementViewModel
    {
        public enum EPredefinedFunctionality
        {
            HoldingBrakeFunctionality = 24,
            ReadyFaultFunctionality = 25,
            InternalHoldingBrakeFunctionality = 26,
            NoFunctionality = 255,
        }

        #region Fields

        private readonly string _noFunctionality;

        private readonly AxisProxy _axisProxy;

        private readonly AxisStatusManagerProxy _statusManager;

        private readonly ParameterViewConnectionManagerProxy _connectionManager;

        private readonly DigitalOutputProxy _digitalOutputProxy;

        private bool _updateActive;

        private ICommand _rowSelectionCommand;

        private ICommand _functionalitySelectionChanged;

        private ICommand _userChangedStateCommand;

        private ICommand _resetAllFunctionalities;

        private ICommand _toggleSettingsVisibility;

        private bool _isEnabled;

        private bool _isLedActive;

        private bool _isNone;

        private bool _isReadOnlyOutput;

        private bool _isRisingEdge;

        private bool _isSelected;

        private bool _isRowVisible;

        private string _functionality;

        private string _logicState;

        private string _state;

        private string _actualVariableUniqueId = string.Empty;

        private List<string> _functionalities;

        private bool _isFunctionalitySettingsVisible;

        private bool _isFunctionalityWithSettings;

        private ViewConnectedParameterProxy _logicStateConnection;

        private ViewConnectedStructVariableProxy _logicStateStructVariable;

        private ViewConnectedParameterProxy _polarityConnection;

        private ViewConnectedStructVariableProxy _polarityStructVariable;

        private ViewConnectedParameterProxy _functionalityConnection;

        private ViewConnectedParameterProxy _stateConnection;

        private ViewConnectedStructVariableProxy _stateStructVariable;

        private ViewConnectedParameterProxy _sensorConfigurationConnection;

        private ViewConnectedStructVariableProxy _sensor2TypeVariable;

        private ViewConnectedParameterProxy _digitalIncrementalEncoder2Type;

        private ViewConnectedStructVariableProxy _digitalIncrementalEncoder2IndexVariable;

        private ViewConnectedParameterProxy _analogIncrementalEncoderType;

        private ViewConnectedStructVariableProxy _analogIncrementalEncoderIndexVariable;

        private ParameterComboWithoutContextMenuViewModel _polarityViewModel;

        private HoldingBrakeFunctionalityViewModel _holdingBrakeFunctionalityViewModel;

        private readonly List<UiElementViewModel> _subViewModelList = new List<UiElementViewModel>();

        #endregion

        #region Constructors

        /// <summary>
        ///		The constructor initializes the <see cref="DigitalOutputRowViewModel" /> instance.
        /// </summary>
        /// <param name="axisProxy">The proxy provides access to an empty axis object.</param>
        /// <param name="statusManager">The status manager object has the information about the operation state of the axis.</param>
        /// <param name="connectionManager">The connection manager object provides access to the file parameters.</param>
        /// <param name="digitalOutputProxy">The proxy with data of a specific digital output instance.</param>
        public DigitalOutputRowViewModel(
            AxisProxy axisProxy,
            AxisStatusManagerProxy statusManager,
            ParameterViewConnectionManagerProxy connectionManager,
            DigitalOutputProxy digitalOutputProxy)
            : base("DigitalOutputRowViewModel")
        {
            _axisProxy = axisProxy;
            _statusManager = statusManager;
            _connectionManager = connectionManager;
            _digitalOutputProxy = digitalOutputProxy;

            _noFunctionality = (string)ResourceDictionaries.ResourceDictionary[ResourceKeys.LabelNone];

            InitCommunicationStatus();
            InitEvents();

            Label = digitalOutputProxy.Label;
        }

        #endregion

        #region Properties

        /// <summary>
        ///     Get instance of <see cref="ParameterComboWithoutContextMenuViewModel" /> instance.
        /// </summary>
        public ParameterComboWithoutContextMenuViewModel PolarityViewModel
        {
            get
            {
                // Created on first read. Its reset action forwards to
                // ResetAllFunctionalitiesAction as it is at call time, so that action may be set
                // after this object is created.
                _polarityViewModel      = _polarityViewModel   ?? new ParameterComboWithoutContextMenuViewModel {
                                                                                                                    ShowLabel               = false,
                                                                                                                    ResetAllFunctionalitiesAction = OnResetAllFunctionalities
                                                                                                                };

                return _polarityViewModel;
            }
        }

        /// <summary>
        ///     Get instance of <see cref="HoldingBrakeFunctionalityViewModel" /> instance.
        /// </summary>
        public HoldingBrakeFunctionalityViewModel HoldingBrakeFunctionalityViewModel
        {
            get { return _holdingBrakeFunctionalityViewModel; }
        }

        /// <summary>
        ///		The property returns the Id of the digital output object.
        /// </summary>
        private string Id
        {
            get
            {
                var digitalOutputId = string.Empty;

                if (_digitalOutputProxy != null)
                {
                    digitalOutputId = _digitalOutputProxy.Id;
                }

                return digitalOutputId;
            }
        }

        /// <summary>
        ///     Gets or sets the items source for a <see cref="ComboBox"/>.
        /// </summary>
        public List<string> Functionalities
        {
            get
            {
                return _functionalities;
            }

            set
            {
                _functionalities = value;
                OnPropertyChanged("Functionalities");
            }
        }

        /// <summary>
        ///     Gets the range of the Functionality Parameter.
        /// </summary>
        public List<string> FunctionalityRange
        {
            get
            {
                var items = new List<string>();

                if (_functionalityConnection != null)
                {
                    var tmpItems = new List<string>();

                    if (null != _functionalityConnection && _functionalityConnection.GetEnumRange(ref tmpItems))
                    {
                        items = tmpItems;
                    }
                }

                return items;
            }
        }

        /// <summary>
        ///     Gets or sets the selected functionality.
        /// </summary>
        public string Functionality
        {
            get
            {
                return _functionality;
            }

            set
            {
                if (_functionality != value)
                {
                    _functionality = value;

                    OnPropertyChanged("Functionality");
                }
            }
        }

        /// <summary>
        ///     Gets the value of the selected functionality.
        /// </summary>
        public long FunctionalityValue
        {
            get
            {
                var functionality = 0L;

                if (_functionalityConnection != null)
                {
                    var errMessage = string.Empty;
                    var tmpFunctionality = 0L;

                    if (null != _functionalityConnection && _functionalityConnection.GetValue(ref tmpFunctionality, ref errMessage))
                    {
                        functionality = tmpFunctionality;
                    }
                }

                return functionality;
            }
        }

        /// <summary>
        ///     Gets or sets the property that indicates whether the led is active or not.
        /// </summary>
        public bool IsLedActive
        {
            get
            {
                return _isLedActive;
            }

            set
            {
                _isLedActive = value;
                OnPropertyChanged("IsLedActive");
            }
        }

        /// <summary>
        ///     Gets or sets the property that indicates whether <see cref="Functionality"/> is none.
        /// </summary>
        public bool IsNone
        {
            get
            {
                return _isNone;
            }

            set
            {
                _isNone = value;
                OnPropertyChanged("IsNone");
            }
        }

        /// <summary>
        ///     Gets or sets the boolean property that indicates whether settings should be visible.
        /// </summary>
        public bool IsFunctionalitySettingsVisible
        {
            get
            {
                return _isFunctionalitySettingsVisible;
            }

            set
            {
                _isFunctionalitySettingsVisible = value;

                OnPropertyChanged("IsFunctionalitySettingsVisible");
            }
        }

        /// <summary>
        ///     Gets or sets the boolean property that indicates whether the <see cref="Functionality" /> has settings.
        /// </summary>
        public bool IsFunctionalityWithSettings
        {
            get
            {
                return _isFunctionalityWithSettings;
            }

            set
            {
                _isFunctionalityWithSettings = value;

                OnPropertyChanged("IsFunctionalityWithSettings");
            }
        }

        /// <summary>
        ///     Gets if <see cref="Functionality" /> is <see cref="EPredefinedFunctionality.HoldingBrakeFunctionality"/> or <see cref="EPredefinedFunctionality.InternalHoldingBrakeFunctionality"/>.
        /// </summary>
        public bool IsHoldingBrakeFunctionalityWithSettings
        {
            get
            {
                return (
                    (FunctionalityValue == (long)EPredefinedFunctionality.InternalHoldingBrakeFunctionality) || 
                    (FunctionalityValue == (long)EPredefinedFunctionality.HoldingBrakeFunctionality)
                );
            }
        }

        /// <summary>
        ///     Gets or sets the boolean property that indicates whether the <see cref="Functionality" /> is read only.
        /// </summary>
        public bool IsReadOnlyOutput
        {
            get
            {
                return _isReadOnlyOutput;
            }

            set
            {
                _isReadOnlyOutput = value;

                OnPropertyChanged("IsReadOnlyOutput");
            }
        }

        /// <summary>
        ///     Gets or sets the selection state of the digital output row.
        /// </summary>
        public bool IsSelected
        {
            get { return _isSelected; }

            // Selecting a row shows the sub view models and deselecting hides them. No property
            // change is raised here.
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

        /// <summary>
        ///     Gets or sets the edge type property. If this property is set to true the polarity has rising edge type. If it is set to false the polarity has falling edge type.
        /// </summary>
        public bool IsRisingEdge
        {
            get { return _isRisingEdge; }

            set
            {
                _isRisingEdge = value;

                OnPropertyChanged("IsRisingEdge");
            }
        }

        /// <summary>
        ///     Gets the logic state. Is always online.
        /// </summary>
        public string LogicState
        {
            get
            {
                return _logicState;
            }

            set
            {
                _logicState = value;

                OnPropertyChanged("LogicState");
            }
        }

        /// <summary>
        ///     Gets the state.
        /// </summary>
        public string State
        {
            get
            {
                return _state;
            }

            set
            {
                _state = value;

                OnPropertyChanged("State");
            }
        }

        /// <summary>
        ///     Gets or sets the property that indicates whether the UIElement is enabled or not.
        /// </summary>
        public bool IsEnabled
        {
            get
            {
                return _isEnabled;
            }

            set
            {
                _isEnabled = value;
                OnPropertyChanged("IsEnabled");
            }
        }

        /// <summary>
        ///     Determines whether the row in the visualization shall be visible or not.
        /// </summary>
        public bool IsRowVisible
        {
            get
            {
                return _isRowVisible;
            }

            set
            {
                _isRowVisible = value;

                OnPropertyChanged("IsRowVisible");
            }
        }

        /// <summary>
        ///     Gets the functionality as the <see cref="EPredefinedFunctionality"/> type.
        /// </summary>
        public EPredefinedFunctionality PredefinedFunctionality
        {
            get
            {
                // The cast is not checked. A device value outside the enum becomes an unnamed
                // EPredefinedFunctionality value.
                return (EPredefinedFunctionality)FunctionalityValue;
            }
        }

        /// <summary>
        ///     Gets or sets the reset all functionalities action.
        /// </summary>
        public Action<RoutedEventArgs> ResetAllFunctionalitiesAction { get; set; }

        /// <summary>
        ///     The axis info object has several relevant data specific ot the axis.
        /// </summary>
        private IAxisInfo AxisInfo
        {
            get
            {
                return _axisProxy != null ? _axisProxy.AxisInfo : null;
            }
        }

        /// <summary>
        ///     Handles the toggling of the visibility of the settings.
        /// </summary>
        public ICommand ToggleSettingsVisibility
        {
            get
            {
                return _toggleSettingsVisibility ?? (_toggleSettingsVisibility = new DelegateCommand<RoutedEventArgs>(OnToggleSettingsVisibility, _ => true));
            }
        }

        /// <summary>
        ///		The command to handle row click events.
        /// </summary>
        public ICommand RowSelectionCommand
        {
            get
            {
                return _rowSelectionCommand ?? (_rowSelectionCommand = new DelegateCommand<RoutedEventArgs>(OnRowSelectionCommand, _ => true));
            }
        }

        /// <summary>
        ///     Handles the selection changes of the functionalities.
        /// </summary>
        public ICommand FunctionalitySelectionChanged
        {
            get
            {
                return _functionalitySelectionChanged ?? (_functionalitySelectionChanged = new DelegateCommand<RoutedEventArgs>(OnFunctionalitySelectionChanged, _ => true));
            }
        }

        /// <summary>
        ///     Handles the event when the user changes the state manually.
        /// </summary>
        public ICommand UserChangedStateCommand
        {
            get
            {
                return _userChangedStateCommand ?? (_userChangedStateCommand = new DelegateCommand<RoutedEventArgs>(OnUserChangedState, _ => true));
            }
        }


        /// <summary>
        ///     Gets the command to reset all functionalities to none.
        /// </summary>
        public ICommand ResetAllFunctionalities
        {
            get
            {
                // The delegate is captured on first read. If ResetAllFunctionalitiesAction is
                // still null at that moment, this command keeps a null action even if the property
                // is set later.
                return _resetAllFunctionalities ?? (_resetAllFunctionalities = new DelegateCommand<RoutedEventArgs>(ResetAllFunctionalitiesAction, _ => true));
            }
        }

        #endregion

        #region private methods

        /// <summary>
        ///		The method updates the control to the current state of the communication status.
        /// </summary>
        /// <param name="communicationStatus">The communication status of the device.</param>
        private void UpdateControl(CommunicationStatus communicationStatus)
        {
            // Unknown, paused and offline disable the row. Every other status enables it.
            switch (communicationStatus)
            {
                case CommunicationStatus.Unknown:
                case CommunicationStatus.Paused:
                case CommunicationStatus.Offline:
                    IsEnabled = false;
                    break;

                default:
                    IsEnabled = true;
                    break;
            }
        }

        /// <summary>
        ///     Handles all property changed events.
        /// </summary>
        /// <param name="sender">the sender of the event.</param>
        /// <param name="args">the arguments of the event.</param>
        private void OnPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            switch (args.PropertyName)
            {
                case "Functionality":
                {
                    OnFunctionalityChanged(sender, args);
                    break;
                }

                case "IsFunctionalityWithSettings":
                {
                    OnIsFunctionalityWithSettingsChanged(sender, args);
                    break;
                }
            }
        }

        /// <summary>
        ///     Is invoked when <see cref="Functionality" /> is changed.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="args">The arguments of the event.</param>
        private void OnFunctionalityChanged(object sender, PropertyChangedEventArgs args)
        {
            // Changing Functionality also raises change notices for the values derived from it.
            // The IsFunctionalityWithSettings notice leads on to
            // IsHoldingBrakeFunctionalityWithSettings.
            OnPropertyChanged("FunctionalityRange");
            OnPropertyChanged("FunctionalityValue");
            OnPropertyChanged("IsFunctionalityWithSettings");
        }

        /// <summary>
        ///     Is invoked when <see cref="IsFunctionalityWithSettings"/> is changed.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="args">The arguments of the event.</param>
        private void OnIsFunctionalityWithSettingsChanged(object sender, PropertyChangedEventArgs args)
        {
            OnPropertyChanged("IsHoldingBrakeFunctionalityWithSettings");
        }

        /// <summary>
        ///		The method handles the row selection commands.
        /// </summary>
        /// <param name="e">The routed event args of the event.</param>
        private void OnRowSelectionCommand(RoutedEventArgs e)
        {
            FindAndSelectActualListBoxItemInVisualTree(e);
        }

        /// <summary>
        ///		The method handles the settings visibility toggling.
        /// </summary>
        /// <param name="e">The routed event args of the event.</param>
        private void OnToggleSettingsVisibility(RoutedEventArgs e)
        {
            IsFunctionalitySettingsVisible = !IsFunctionalitySettingsVisible;

            FindAndSelectActualListBoxItemInVisualTree(e);
        }

        /// <summary>
        ///     The method handles the structvariable changed event of the logic state.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="args">The event parameters.</param>
        private void OnLogicStateStructVariableChanged(object sender, GenericEventArgs<IParameterModel> args)
        {
            var valueAsString = string.Empty;
            var errMessage = string.Empty;

            if (null != args.Parameter && args.Parameter.GetValue(ref valueAsString, ref errMessage, ValueFormat.Enum))
            {
                LogicState = valueAsString;
            }
        }

        /// <summary>
        ///     The method handles the structvariable changed event of the polarity.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="args">The event parameters.</param>
        private void OnPolarityStructVariableChanged(object sender, GenericEventArgs<IParameterModel> args)
        {
            var tmpArgs = args?.Parameter;

            if (null != tmpArgs)
            {
                var tmpPol = 0L;
                var errMsg = string.Empty;

                if (tmpArgs.GetValue(ref tmpPol, ref errMsg))
                {
                    // Polarity 0 means rising edge. Every other value is treated as falling edge.
                    IsRisingEdge = (0 == tmpPol);
                }
            }
        }

        /// <summary>
        ///     Handles event when range of the functionalities has changed.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="args">The arguments of the event.</param>
        private void OnFunctionalityRangeChanged(object sender, GenericEventArgs<IParameterModel> args)
        {
            UpdateFunctionalities();
        }

        /// <summary>
        ///     The method handles the structvariable changed event of the functionality.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="args">The event parameters.</param>
        private void OnFunctionalitySelectionChanged(object sender, GenericEventArgs<IParameterModel> args)
        {
            // Handles a device-side change of the functionality parameter. The visibility flags
            // come from the numeric value and the label comes from the enum text. The state
            // connection is always restarted on a background task, even when neither read
            // succeeds.
            if (null != args)
            {
                if (null != args.Parameter)
                {
                    var errMsg = string.Empty;
                    var tmpFunctionalityValue = 0L;

                    if (args.Parameter.GetValue(ref tmpFunctionalityValue, ref errMsg))
                    {
                        SetVisibilityState(tmpFunctionalityValue);
                    }

                    var tmpFunctionalityAsString = string.Empty;

                    if (args.Parameter.GetValue(ref tmpFunctionalityAsString, ref errMsg, ValueFormat.Enum))
                    {
                        Functionality = tmpFunctionalityAsString;

                        UpdateFunctionalityViewModels();
                    }
                }

                // StartNew with no scheduler runs on the thread pool, so the reconnection and the
                // sibling updates happen off the caller's thread.
                Task.Factory.StartNew(RestartStateConnectionAsync);
            }
        }

        /// <summary>
        ///     The method handles the functionality selection change for combo box.
        /// </summary>
        /// <param name="e">The routed event args of the event.</param>
        private void OnFunctionalitySelectionChanged(RoutedEventArgs e)
        {
            // Handles a combo box selection by the user. A null or empty selected value is
            // ignored, which covers the moment when the item list is being replaced.
            var comboBox = e?.Source as Selector;

            if (null != comboBox)
            {
                var tmpStr = comboBox.SelectedValue as string;

                var newFunctionality = tmpStr;

                if ((null != tmpStr) && !string.IsNullOrEmpty(newFunctionality))
                {
                    var oldFunctionality = Functionality;

                    if (newFunctionality != Functionality)
                    {
                        // Functionality is set before the write, so the combo box shows the choice
                        // at once. If the write is refused, the old label is put back.
                        Functionality = newFunctionality;

                        // worst case scenario, the new functionality is not in the range
                        if (!SetFunctionality(newFunctionality))
                        {
                            ResetFunctionality(oldFunctionality);
                        }
                    }
                    else
                    {
                        // When the selection did not change, the sibling lists are still refreshed
                        // so they stay in step.
                        UpdateSiblingFunctionalities();
                    }
                }
            }
        }

        /// <summary>
        ///     The method handles the change notification for users state change.
        /// </summary>
        /// <param name="obj">The object with the data of the event.</param>
        private void OnUserChangedState(RoutedEventArgs obj)
        {
            // A null IsChecked, the indeterminate state of a three-state toggle, is ignored.
            var toggleButton = obj.Source as ToggleButton;
            if (null != toggleButton)
            {
                if (toggleButton.IsChecked != null)
                {
                    if (toggleButton.IsChecked.Value)
                    {
                        SetState(1);
                    }
                    else
                    {
                        SetState(0);
                    }
                }
            }
        }

        /// <summary>
        ///     The method handles the structvariable changed event of the state.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="args">The event parameters.</param>
        private void OnStateStructVariableChanged(object sender, GenericEventArgs<IParameterModel> args)
        {
            var valueAsString = string.Empty;
            var errMessage = string.Empty;

            var tmpArgs = args?.Parameter;

            if (null != tmpArgs && tmpArgs.GetValue(ref valueAsString, ref errMessage, ValueFormat.Enum))
            {
                State = valueAsString;

                UpdateActivityLed(tmpArgs);
            }
        }

        /// <summary>
        ///	The method handles the connection status changed events.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="args">The status changed event data.</param>
        private void OnCommunicationStateChanged(object sender, CommunicationStatusChangedEventArgs args)
        {
            UpdateControl(args.NewStatus);
        }

        private void OnResetAllFunctionalities(RoutedEventArgs e)
        {
            ResetAllFunctionalitiesAction?.Invoke(e);
        }


        /// <summary>
        ///     The method handles the structvariable changed event of the sensor type 2.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="args">The event parameters.</param>
        private void OnSensor2TypeVariableChanged(object sender, GenericEventArgs<IParameterModel> args)
        {
            UpdateDigitalOutputVisibility();
        }

        /// <summary>
        ///     The method handles the structvariable changed event of the index of encoder 2.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">The event parameters.</param>
        private void OnDigitalIncrementalEncoder2IndexVariableChanged(object sender, GenericEventArgs<IParameterModel> e)
        {
            UpdateDigitalOutputVisibility();
        }

        /// <summary>
        ///     The method handles the structvariable changed event of the index of the analog incremental encoder.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">The event parameters.</param>
        private void OnAnalogIncrementalEncoderIndexVariableChanged(object sender, GenericEventArgs<IParameterModel> e)
        {
            UpdateDigitalOutputVisibility();
        }

        public void ResetInvalidValues()
        {
            _holdingBrakeFunctionalityViewModel?.ResetInvalidValues();
        }

        /// <summary>
        ///     Connects to a struct variable of a parameter.
        /// </summary>
        /// <param name="model">The model with the data about the parameter.</param>
        /// <param name="viewConnectedParameter">A view connected parameter object.</param>
        /// <param name="connectedStructVariable">The struct variable on output.</param>
        /// <returns>True, if succeeded, otherwise false.</returns>
        private bool GetConnectedStructVariable(IParameterModel model, ViewConnectedParameterProxy viewConnectedParameter, out ViewConnectedStructVariableProxy connectedStructVariable)
        {
            var retVal = false;
            var variableId = model.UniqueId;

            connectedStructVariable = null;

            // Connects through the axis proxy rather than the connection manager. The variable is
            // read from the cache, and the out value is null when the call fails.
            if (viewConnectedParameter != null && _axisProxy != null && _axisProxy.ConnectStructVariable(viewConnectedParameter, variableId, out connectedStructVariable) && connectedStructVariable != null)
            {
                connectedStructVariable.ReadAccessMode = ReadAccessMode.Cache;
                retVal = true;
            }

            return retVal;
        }

        /// <summary>
        ///     The method searches the next ListBoxItem up in the visu tree parent elements.
        /// </summary>
        /// <param name="e">The routed event args of the event.</param>
        private void FindAndSelectActualListBoxItemInVisualTree(RoutedEventArgs e)
        {
            if (e != null)
            {
                var tmpSource = e.OriginalSource as DependencyObject;

                // Walks up the visual tree to the ListBoxItem that contains the clicked element,
                // so a click inside the row also selects the row. Parents that are not a
                // FrameworkElement end the walk with null.
                while (!(tmpSource is ListBoxItem) && (null != tmpSource))
                {
                    tmpSource = VisualTreeHelper.GetParent(tmpSource) as FrameworkElement;
                }

                if (null != tmpSource)
                {
                    SetRowSelection(tmpSource as ListBoxItem);
                }
            }
        }

        /// <summary>
        ///     The method sets the row selection.
        /// </summary>
        /// <param name="item">The list box item that holds the selection.</param>
        private void SetRowSelection(ListBoxItem item)
        {
            if (null != item)
            {
                item.IsSelected = true;
            }
        }

        /// <summary>
        /// Runs on a pool thread, started when the functionality value changes. The state struct
        /// variable depends on the current functionality, so it must be reconnected each time. The
        /// steps run in order: wait, release, reconnect, read once, stop then start auto update so
        /// the new variable is polled, and finally refresh the sibling lists.
        /// </summary>
        private void RestartStateConnectionAsync()
        {
            // Blocks this worker thread until the one-time refresh in Update has finished, so the
            // state connection is not torn down while Update is still reading it.
            WaitUntilUpdated();
            ReleaseStateConnection();
            InitStateConnection();
            UpdateState();
            // Auto update is stopped and then started again. A plain start could leave the polling
            // that was set up for the previous struct variable in place.
            AutoUpdateState(false);
            AutoUpdateState(true);
            UpdateSiblingFunctionalities();
        }

        /// <summary>
        /// Polls every 10 ms with no timeout. If _updateActive were left true, this would spin
        /// forever. Update sets it back to false only when none of its steps throws.
        /// </summary>
        private void WaitUntilUpdated()
        {
            var sleepTime = 10;

            while (_updateActive)
            {
                Thread.Sleep(sleepTime);
            }
        }

        /// <summary>
        /// Sets the three visibility flags from the raw functionality number. Each flag depends
        /// only on the value passed in.
        /// </summary>
        private void SetVisibilityState(long functionalityValue)
        {
            // 0xff equals NoFunctionality (255). 0x18, 0x19 and 0x1A equal HoldingBrake (24),
            // ReadyFault (25) and InternalHoldingBrake (26). Holding brake outputs have settings,
            // all three are read only, and 255 counts as none.
            IsNone = functionalityValue == 0xff;
            IsReadOnlyOutput = (0x19 == functionalityValue) || (0x18 == functionalityValue) || (0x1A == functionalityValue);
            IsFunctionalityWithSettings = (0x18 == functionalityValue) || (0x1A == functionalityValue);
        }

        /// <summary>
        /// Writes the label to the device only if it is in this row's filtered choices. Siblings
        /// are refreshed only after a successful write. It returns false when the label is empty,
        /// not allowed, or the write fails.
        /// </summary>
        private bool SetFunctionality(string functionality)
        {
            var retval = false;

            if (_functionalityConnection != null && !string.IsNullOrEmpty(functionality) && IsSetFunctionalityPossible(functionality))
            {
                if (_functionalityConnection.SetValue(functionality))
                {
                    UpdateSiblingFunctionalities();
                    retval = true;
                }
            }

            return retval;
        }

        private void ResetFunctionality(string functionality)
        {
            Functionality = functionality;
        }

        /// <summary>
        /// Functionalities is the filtered list, so a label that another row already holds is
        /// refused here. This throws if Functionalities has not been set yet.
        /// </summary>
        private bool IsSetFunctionalityPossible(string functionality)
        {
            var result = false;
            foreach (var value in Functionalities)
            {
                if (value == functionality)
                {
                    result = true;
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// When this row's selection changes, every other row must recompute its list so the newly
        /// taken label disappears from them and the released one comes back. This row is left out
        /// because it rebuilds its own list.
        /// </summary>
        private void UpdateSiblingFunctionalities()
        {
            var dashboardViewModel = Parent as DigitalOutputsPanelViewModel;

            if (dashboardViewModel != null)
            {
                foreach (var rowVm in dashboardViewModel.RowViewModelsList)
                {
                    if (!rowVm.Equals(this))
                    {
                        rowVm.UpdateFunctionalities();
                    }
                }
            }
        }

        /// <summary>
        /// Hides this row when the drive uses this output for sensor 2. The device name, sensor 2
        /// type and index flag are passed to DigitalInputOutputSensorInfo. When nothing can be
        /// read, the row stays visible.
        /// </summary>
        private void UpdateDigitalOutputVisibility()
        {
            var isVisible = true;
            var digitalInputOutputSensorInfo = CreateSensorInfo();

            if (digitalInputOutputSensorInfo != null)
            {
                var sensor2Type = GetSensor2Type();
                var isIncIndexVisible = IsSensorWithIndex(sensor2Type);
                var isUsedForSensor = digitalInputOutputSensorInfo.IsDigitalOutputUsedForSensor2(Id, sensor2Type, isIncIndexVisible);

                if (isUsedForSensor)
                {
                    isVisible = false;
                }
            }

            IsRowVisible = isVisible;
        }

        private DigitalInputOutputSensorInfo CreateSensorInfo()
        {
            return new DigitalInputOutputSensorInfo(GetDeviceName());
        }

        private string GetDeviceName()
        {
            var deviceName = string.Empty;

            if (_axisProxy != null)
            {
                deviceName = GetControllerDeviceName(_axisProxy.Controller);
            }

            return deviceName;
        }

        private string GetControllerDeviceName(ControllerProxy controller)
        {
            var deviceName = string.Empty;

            if (!string.IsNullOrEmpty(controller?.DeviceName))
            {
                deviceName = controller.DeviceName;
            }

            return deviceName;
        }

        /// <summary>
        /// Returns 0 when the variable is missing or the read fails. The long value is cast to int
        /// without a range check.
        /// </summary>
        private int GetSensor2Type()
        {
            var sensor2Type = 0;
            var errMessage = string.Empty;
            var tmpSensor2Type = 0L;
            if (null != _sensor2TypeVariable && _sensor2TypeVariable.GetValue(ref tmpSensor2Type, ref errMessage))
            {
                sensor2Type = (int)tmpSensor2Type;
            }

            return sensor2Type;
        }

        /// <summary>
        /// Type 1 reads the digital incremental encoder 2 index setting and type 2 reads the analog
        /// one. Any other type, including 0 when the read fails, is treated as an encoder without
        /// an index.
        /// </summary>
        private bool IsSensorWithIndex(int sensor2Type)
        {
            var isSensorWithIndex = false;

            if (1 == sensor2Type)
            {
                isSensorWithIndex = IsDigitalIncEncoder2WithIndex();
            }
            else if (2 == sensor2Type)
            {
                isSensorWithIndex = IsAnalogIncEncoderWithIndex();
            }

            return isSensorWithIndex;
        }

        /// <summary>
        /// Defaults to true, meaning it has an index, when the variable is missing or cannot be
        /// read. It is false only when a read gives 0 or less.
        /// </summary>
        private bool IsDigitalIncEncoder2WithIndex()
        {
            var isSensorWithIndex = true;
            var errMessage = string.Empty;

            var incEncoderIndexVal = 0L;

            if (_digitalIncrementalEncoder2IndexVariable != null && _digitalIncrementalEncoder2IndexVariable.GetValue(ref incEncoderIndexVal, ref errMessage))
            {
                isSensorWithIndex = 0 < incEncoderIndexVal;
            }

            return isSensorWithIndex;
        }

        private bool IsAnalogIncEncoderWithIndex()
        {
            var isSensorWithIndex = true;
            var errMessage = string.Empty;

            var incEncoderIndexVal = 0L;

            if (_analogIncrementalEncoderIndexVariable != null && _analogIncrementalEncoderIndexVariable.GetValue(ref incEncoderIndexVal, ref errMessage))
            {
                isSensorWithIndex = 0 < incEncoderIndexVal;
            }

            return isSensorWithIndex;
        }

        /// <summary>
        /// Returns true with an empty id when the functionality is 255, because none has no state
        /// variable. The caller then clears State instead of connecting. For any other value, the
        /// id comes from the digital output proxy for that value.
        /// </summary>
        private bool GetCurrentFunctionalityValueVariableId(out string variableUniqueId)
        {
            var result = false;
            var errMsg = string.Empty;
            var currentValue = 0L;

            variableUniqueId = string.Empty;
            if (_functionalityConnection != null && _functionalityConnection.GetValue(ref currentValue, ref errMsg))
            {
                // A null _digitalOutputProxy together with a value other than 255 falls through
                // and returns false.
                if (_digitalOutputProxy != null && 0xff != currentValue)
                {
                    result = _digitalOutputProxy.GetFunctionalityValueVariableId(ref variableUniqueId, currentValue);
                }
                else if (0xff == currentValue)
                {
                    result = true;
                }
            }

            return result;
        }

        /// <summary>
        /// FunctionalityRange builds a fresh list on each read, so the in-place filtering never
        /// changes the parameter's range.
        /// </summary>
        private void UpdateFunctionalities()
        {
            List<string> filteredList;

            FilterUsedDigitalOutputs(FunctionalityRange, out filteredList);

            Functionalities = filteredList;
        }

        /// <summary>
        /// The result is the same list instance that was passed in, and entries are removed from it
        /// in place. Every row whose functionality is not 255 removes its label from this row's
        /// choices, so two rows cannot select the same function. The none label is never removed,
        /// because rows that hold it are skipped.
        /// </summary>
        private void FilterUsedDigitalOutputs(List<string> functionalities, out List<string> result)
        {
            result = functionalities;

            var dashboardViewModel = Parent as DigitalOutputsPanelViewModel;

            if (dashboardViewModel != null)
            {
                foreach (var rowVm in dashboardViewModel.RowViewModelsList)
                {
                    // Rows with FunctionalityValue 255 are skipped. Every row can keep none, so
                    // several rows may hold it at once.
                    if (!rowVm.Equals(this) && rowVm.FunctionalityValue != 255 && result != null)
                    {
                        result.Remove(rowVm.Functionality);
                    }
                }
            }
        }

        private void UpdateFunctionalitySelection()
        {
            UpdateFunctionalities();

            if (GetFunctionalityValue(_functionalityConnection, out var functionalityValue))
            {
                SetVisibilityState(functionalityValue);
            }

            if (GetFunctionalitySelection(_functionalityConnection, out var functionalityAsString))
            {
                Functionality = functionalityAsString;
            }
        }

        private bool GetFunctionalityValue(ViewConnectedParameterProxy functionalityConnection, out long functionality)
        {
            var result = false;

            // When the read fails, the out value is 255, meaning none, but the method returns
            // false, so the caller keeps its current state.
            functionality = 0xff;

            if (functionalityConnection != null)
            {
                var errMessage = string.Empty;
                var tmpFunctionality = -1L;

                if (functionalityConnection.GetValue(ref tmpFunctionality, ref errMessage))
                {
                    functionality = tmpFunctionality;
                    result = true;
                }
            }

            return result;
        }

        private bool GetFunctionalitySelection(ViewConnectedParameterProxy functionalityConnection, out string functionality)
        {
            var result = false;

            functionality = string.Empty;

            if (functionalityConnection != null)
            {
                var errMessage = string.Empty;
                var tmpFunctionality = string.Empty;

                if (functionalityConnection.GetValue(ref tmpFunctionality, ref errMessage, ValueFormat.Enum))
                {
                    functionality = tmpFunctionality;
                    result = true;
                }
            }

            return result;
        }

        private bool GetFunctionalitySelectionAddress(out ushort index, out byte subIndex)
        {
            var result = false;

            index = 0;
            subIndex = 0;

            if ( _digitalOutputProxy?.FunctionalitySelectionParameter != null )
            {
                index = _digitalOutputProxy.FunctionalitySelectionParameter.Index;
                subIndex = _digitalOutputProxy.FunctionalitySelectionParameter.SubIndex;

                result = true;
            }

            return result;
        }

        private void UpdatePolarity()
        {
            var tmpPolarity = 0L;
            var errMsg = string.Empty;
            
            // InitModelData refreshes the combo data before the edge flag is read, so both show
            // the same cached polarity.
            PolarityViewModel.InitModelData();

            if (null != _polarityStructVariable && _polarityStructVariable.GetValue(ref tmpPolarity, ref errMsg))
            {
                IsRisingEdge = (0 == tmpPolarity);
            }
        }

        private void UpdateLogicState()
        {
            var valueAsString = string.Empty;
            var errMessage = string.Empty;

            if (null != _logicStateStructVariable && _logicStateStructVariable.GetValue(ref valueAsString, ref errMessage, ValueFormat.Enum))
            {
                LogicState = valueAsString;
            }
        }

        /// <summary>
        /// Treats any read failure as 0, so the LED is turned off unless the value is exactly 1.
        /// </summary>
        private void UpdateActivityLed(IParameterModel state)
        {
            var led = 0L;
            var errMessage = string.Empty;

            state?.GetValue(ref led, ref errMessage);

            IsLedActive = led == 1;
        }

        private void UpdateState()
        {
            var valueAsString = string.Empty;
            var errMessage = string.Empty;

            if ( null != _stateStructVariable && _stateStructVariable.GetValue(ref valueAsString, ref errMessage, ValueFormat.Enum))
            {
                State = valueAsString;
            }
        }

        private void SetState(long newValue)
        {
            var tmpvalue = 0L;
            var errMsg = string.Empty;

            // Writes only when the current value can be read and differs from the new one, so a
            // toggle to the same state sends nothing.
            if ((null != _stateStructVariable) && _stateStructVariable.GetValue(ref tmpvalue, ref errMsg) && tmpvalue != newValue)
            {
                _stateStructVariable.SetValue(newValue);
            }
        }

        #endregion

        #region public methods

        /// <summary>
        ///		Initializes the source UI element.
        /// </summary>
        /// <param name="source">The source of the initialization.</param>
        /// <param name="mode">The initialization determines whether the screensaver is activated or maximized..</param>
        /// <returns>True, if succeeded, otherwise false.</returns>
        public override bool Initialize(object source, UiElementInitializeMode mode)
        {
            var retVal = true;

            // Parameters are connected only in Maximized mode. In any other mode the connection
            // fields stay null, so every auto update step returns false.
            if (UiElementInitializeMode.Maximized == mode)
            {
                retVal = ConnectViewModelParameters();
            }

            if (retVal)
            {
                // The holding brake sub view model is created even when no parameters are
                // connected. It captures Functionality as it is at this moment, which can still be
                // null.
                CreateHoldingBrakeFunctionalityViewModel();
                InitializeSubViewModels(source, mode);
            }

            if (retVal)
            {
                retVal = base.Initialize(source, mode);
            }

            return retVal;
        }

        /// <summary>
        ///     Sets the None functionality.
        /// </summary>
        public void SetNoFunctionality()
        {
            // Sets the localized "None" label. It goes through SetFunctionality, so it works only
            // if that label is in this row's filtered list.
            if (_functionalityConnection != null)
            {
                SetFunctionality(_noFunctionality);
            }
        }

        #endregion

        #region Connections

        /// <summary>
        ///		Initializes all view model parameter connections.
        /// </summary>
        /// <returns>True, if succeeded, otherwise false.</returns>
        private bool ConnectViewModelParameters()
        {
            // The connections are made in order and the chain stops at the first failure.
            // Functionality must be connected before state, because InitStateConnection reads the
            // current functionality to choose its struct variable.
            var retVal = InitLogicStateConnection();
            if (retVal)
            {
                retVal = InitPolarityConnection();
            }
            if (retVal)
            {
                retVal = InitFunctionalityConnection();
            }
            if (retVal)
            {
                retVal = InitStateConnection();
            }
            if (retVal)
            {
                retVal = InitSensorConfigurationConnection();
            }
            if (retVal)
            {
                retVal = InitIncrementalEncoder2TypeConnection();
            }
            if (retVal)
            {
                retVal = InitAnalogIncrementalEncoder2TypeConnection();
            }

            return retVal;
        }

        /// <summary>
        ///     Initializes the communication status.
        /// </summary>
        private void InitCommunicationStatus()
        {
            UpdateControl(_statusManager.CommunicationStatus);
        }

        /// <summary>
        ///     Initializes all relevant events.
        /// </summary>
        private void InitEvents()
        {
            _axisProxy.CommunicationStateChanged += OnCommunicationStateChanged;

            PropertyChanged += OnPropertyChanged;
        }

        /// <summary>
        ///     Initializes all sub-viewmodels.
        /// </summary>
        /// <param name="source">The source of the initialization.</param>
        /// <param name="mode">The UI element initialize mode.</param>
        private void InitializeSubViewModels(object source, UiElementInitializeMode mode)
        {
            if (mode == UiElementInitializeMode.Maximized)
            {
                foreach (var subViewModel in _subViewModelList)
                {
                    subViewModel.Initialize(source, mode);
                }
            }
        }

        /// <summary>
        ///		The method initializes the connection to logic state of output (always online).
        /// </summary>
        /// <returns>True, if succeeded, otherwise false.</returns>
        private bool InitLogicStateConnection()
        {
            // AxisInfo can be null when _axisProxy is null, and this line would then throw.
            var device = AxisInfo.DcsDeviceDrive;

            var retVal = false;
            if (_connectionManager != null)
            {
                retVal = _connectionManager.ConnectParameter(
                    device.DigitalOutputPropertiesLogicState.Index,
                    device.DigitalOutputPropertiesLogicState.SubIndex,
                    out _logicStateConnection);
            }

            if (retVal)
            {
                retVal = false;
                var digitalOutputStateParameter = _digitalOutputProxy?.StateParameter;
                if (null != digitalOutputStateParameter)
                {
                    if (GetConnectedStructVariable(digitalOutputStateParameter, _logicStateConnection, out _logicStateStructVariable))
                    {
                        _logicStateStructVariable.ReadAccessMode = ReadAccessMode.Cache;
                        _logicStateStructVariable.Changed += OnLogicStateStructVariableChanged;
                        retVal = true;
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        ///		The method initializes the connection to the output polarity.
        /// </summary>
        /// <returns>True, if succeeded, otherwise false.</returns>
        private bool InitPolarityConnection()
        {
            var device = AxisInfo.DcsDeviceDrive;

            var retVal = false;
            if (_connectionManager != null)
            {
                retVal = _connectionManager.ConnectParameter(
                    device.DigitalOutputPropertiesPolarity.Index,
                    device.DigitalOutputPropertiesPolarity.SubIndex,
                    out _polarityConnection);
            }

            if (retVal)
            {
                retVal = false;
                var digitalOutputPolarityParameter = _digitalOutputProxy.PolarityParameter;
                if (null != digitalOutputPolarityParameter)
                {
                    if (GetConnectedStructVariable(digitalOutputPolarityParameter, _polarityConnection, out _polarityStructVariable))
                    {
                        _polarityStructVariable.ReadAccessMode = ReadAccessMode.Cache;
                        _polarityStructVariable.Changed += OnPolarityStructVariableChanged;

                        PolarityViewModel.InitModel(_polarityStructVariable);

                        retVal = true;
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        ///		The method connects the functionality parameter, updates it online and initializes all events.
        /// </summary>
        /// <returns>True, if succeeded, otherwise false.</returns>
        private bool InitFunctionalityConnection()
        {
            var result = false;
            ushort index;
            byte subIndex;

            if (_connectionManager != null && GetFunctionalitySelectionAddress(out index, out subIndex))
            {
                result = _connectionManager.ConnectParameter(
                    index, 
                    subIndex, 
                    out _functionalityConnection);
            }

            if (result)
            {
                // One read in Online mode pulls the current device value into the cache. The mode
                // is then set back to Cache, so later reads, including FunctionalityValue, come
                // from the cache.
                ReadFunctionalityOnline();

                // Handlers are attached after the initial read, so that read does not raise a
                // selection change and start a state restart.
                _functionalityConnection.Changed += OnFunctionalitySelectionChanged;
                _functionalityConnection.RangeChanged += OnFunctionalityRangeChanged;
            }

            return result;
        }

        /// <summary>
        ///		The method reads the online value for functionality.
        /// </summary>
        private void ReadFunctionalityOnline()
        {
            var tmpValue = 0L;
            var tmpErrMsg = string.Empty;

            if (null != _functionalityConnection)
            {
                _functionalityConnection.ReadAccessMode = ReadAccessMode.Online;

                _functionalityConnection.GetValue(ref tmpValue, ref tmpErrMsg);
                _functionalityConnection.ReadAccessMode = ReadAccessMode.Cache;
            }
        }

        /// <summary>
        ///     The method initializes the connection to the output state.
        /// </summary>
        /// <returns>True, if succeeded, otherwise false.</returns>
        private bool InitStateConnection()
        {
            // The state parameter connection is created only once, while _stateConnection is null.
            // Later calls reuse it and only swap the struct variable bound to the current
            // functionality.
            var canOpenDAPDevice = AxisInfo.DcsCanOpenDrive;

            var retVal = false;

            if (null != _connectionManager && null == _stateConnection && _connectionManager.ConnectParameter(
                    canOpenDAPDevice.PhysicalOutputs.Index,
                    canOpenDAPDevice.PhysicalOutputs.SubIndex,
                    out _stateConnection))
            {
                _stateConnection.ReadAccessMode = ReadAccessMode.Cache;
            }

            if (null != _stateConnection)
            {
                // The previous struct variable is released before a new one is bound, so only the
                // variable for the current functionality raises OnStateStructVariableChanged.
                ReleaseStateStructVariable();

                string variableUniqueId; 
                retVal = GetCurrentFunctionalityValueVariableId(out variableUniqueId);

                if (retVal && !string.IsNullOrEmpty(variableUniqueId) && _axisProxy.ConnectStructVariable(_stateConnection, variableUniqueId, out _stateStructVariable) && (null != _stateStructVariable))
                {
                    _stateStructVariable.ReadAccessMode = ReadAccessMode.Cache;
                    _stateStructVariable.Changed += OnStateStructVariableChanged;
                }
                else
                {
                // do not process this variable anymore because it has no function on the digital output
                State = string.Empty;
                }

                // Stores the id even when it is empty. ReleaseStateStructVariable unsubscribes the
                // Changed handler only when this id is not blank.
                _actualVariableUniqueId = variableUniqueId;
            }

            // Returns the result of the id lookup, not of the struct variable connection. The case
            // of none with an empty id still counts as success.
            return  retVal;
        }

        /// <summary>
        ///     The method initializes the connection to the sensor configuration.
        /// </summary>
        /// <returns>True, if succeeded, otherwise false.</returns>
        private bool InitSensorConfigurationConnection()
        {
            var retVal = false;
            var device = AxisInfo.DcsDeviceDrive;
            if (null != _connectionManager && _connectionManager.ConnectParameter(device.SensorsConfiguration.Index, device.SensorsConfiguration.SubIndex, out _sensorConfigurationConnection))
            {
                _sensorConfigurationConnection.ReadAccessMode = ReadAccessMode.Cache;

                // Sensor 2 type is required here, unlike the encoder index variables. If its
                // struct variable cannot be connected, the whole connection chain fails.
                if (_connectionManager.ConnectStructVariable(_sensorConfigurationConnection, "SSensorConfigBits_Sensor2Type", out _sensor2TypeVariable))
                {
                    _sensor2TypeVariable.ReadAccessMode = ReadAccessMode.Cache;
                    _sensor2TypeVariable.Changed += OnSensor2TypeVariableChanged;
                    retVal = true;
                }
            }

            return retVal;
        }

        /// <summary>
        ///     The method initializes the connection to the IncrementalEncoder2 type configuration.
        /// </summary>
        /// <returns>True, if succeeded, otherwise false.</returns>
        private bool InitIncrementalEncoder2TypeConnection()
        {
            var retVal = false;
            var device = AxisInfo.DcsDeviceDrive;

            if (_connectionManager != null)
            {
                if (_connectionManager.ConnectParameter(device.DigitalIncrementalEncoder2Type.Index, device.DigitalIncrementalEncoder2Type.SubIndex, out _digitalIncrementalEncoder2Type))
                {
                    _digitalIncrementalEncoder2Type.ReadAccessMode = ReadAccessMode.Cache;

                    if (_connectionManager.ConnectStructVariable(_digitalIncrementalEncoder2Type, "SIncEncoderType_Index", out _digitalIncrementalEncoder2IndexVariable))
                    {
                        _digitalIncrementalEncoder2IndexVariable.ReadAccessMode = ReadAccessMode.Cache;
                        _digitalIncrementalEncoder2IndexVariable.Changed += OnDigitalIncrementalEncoder2IndexVariableChanged;
                    }
                }

                // Always returns true once a connection manager exists. A missing encoder
                // parameter or index variable does not block initialization, and the visibility
                // check treats it as an encoder with an index.
                retVal = true;
            }

            return retVal;
        }

        /// <summary>
        ///     The method initializes the connection to the analog incremental 2 encoder.
        /// </summary>
        /// <returns>True, if succeeded, otherwise false.</returns>
        private bool InitAnalogIncrementalEncoder2TypeConnection()
        {
            var retVal = false;
            var device = AxisInfo.DcsDeviceDrive;

            if (_connectionManager != null)
            {
                if (_connectionManager.ConnectParameter(device.AnalogIncrementalEncoderType.Index, device.AnalogIncrementalEncoderType.SubIndex, out _analogIncrementalEncoderType))
                {
                    _analogIncrementalEncoderType.ReadAccessMode = ReadAccessMode.Cache;

                    if (_connectionManager.ConnectStructVariable(_analogIncrementalEncoderType, "SAnalogIncEncoderType_Index", out _analogIncrementalEncoderIndexVariable))
                    {
                        _analogIncrementalEncoderIndexVariable.ReadAccessMode = ReadAccessMode.Cache;
                        _analogIncrementalEncoderIndexVariable.Changed += OnAnalogIncrementalEncoderIndexVariableChanged;
                    }
                }

                // As with the digital encoder, this returns true even if the parameter or its
                // index variable could not be connected.
                retVal = true;
            }

            return retVal;
        }

        #endregion

        #region Release

        /// <summary>
        ///		Releases all managed resources.
        /// </summary>
        /// <param name="source">The source of the release procedure.</param>
        /// <param name="mode">The UI element initialization mode.</param>
        /// <returns>True, if suceeded, otherwise false.</returns>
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
        ///     Releases all view model parameter connections.
        /// </summary>
        private void DisconnectViewModelParameters()
        {
            // The state connection is released first because its struct variable depends on the
            // functionality value. The repeated null checks on the connection manager have the
            // same effect as a single check.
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
        ///     Releases the logic state connection.
        /// </summary>
        private void ReleaseLogicStateConnection()
        {
            if (null != _axisProxy && null != _logicStateStructVariable)
            {
                _axisProxy.DisconnectStructVariable(_logicStateStructVariable);
            }

            if (null != _connectionManager)
            {
                _connectionManager.DisconnectParameter(_logicStateConnection);
                _logicStateConnection = null;
            }
        }

        /// <summary>
        ///     Releases the polarity connection.
        /// </summary>
        private void ReleasePolarityConnection()
        {
            if (null != _axisProxy && null != _polarityStructVariable)
            {
                _axisProxy.DisconnectStructVariable(_polarityStructVariable);
            }

            if (null != _connectionManager)
            {
                _connectionManager.DisconnectParameter(_polarityConnection);
                _polarityConnection = null;
            }
        }

        /// <summary>
        ///     Releases the functionality connection.
        /// </summary>
        private void ReleaseFunctionalityConnection()
        {
            if (_connectionManager != null)
            {
                _connectionManager.DisconnectParameter(_functionalityConnection);
                _functionalityConnection = null;
            }
        }

        /// <summary>
        ///     Releases the sate connection.
        /// </summary>
        private void ReleaseStateConnection()
        {
            ReleaseStateStructVariable();

            if (null != _connectionManager)
            {
                _connectionManager.DisconnectParameter(_stateConnection);
                _stateConnection = null;
            }
        }

        /// <summary>
        ///     Releases the state struct variable.
        /// </summary>
        private void ReleaseStateStructVariable()
        {
            // The Changed handler is removed only when _actualVariableUniqueId is set. The field
            // is cleared only if the disconnect succeeds, so a failed disconnect leaves the old
            // variable referenced.
            if (null != _stateStructVariable)
            {
                if (!string.IsNullOrWhiteSpace(_actualVariableUniqueId))
                {
                    _stateStructVariable.Changed -= OnStateStructVariableChanged;
                    _actualVariableUniqueId = string.Empty;
                }

                if (null != _axisProxy && _axisProxy.DisconnectStructVariable(_stateStructVariable))
                {
                    _stateStructVariable = null;
                }
            }
        }

        /// <summary>
        ///     Releases the sensor configuration connection.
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

        /// <summary>
        ///     Releases the IncrementalEncoder2 type connection.
        /// </summary>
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

        /// <summary>
        ///     Releases the AnalogIncrementalEncoderType connection.
        /// </summary>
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

        /// <summary>
        ///     Releases the sub-viewmodels.
        /// </summary>
        /// <param name="source">The source of the release.</param>
        /// <param name="mode">The ui element release mode.</param>
        private void ReleaseSubViewModels(object source, UiElementInitializeMode mode)
        {
            if (mode == UiElementInitializeMode.Maximized)
            {
                foreach (var subViewModel in _subViewModelList)
                {
                    subViewModel.Release(source, mode);
                }
            }
        }

        #endregion

        #region GUI thread helper functions

        /// <summary>
        ///     Shows all sub-UiElements.
        /// </summary>
        /// <returns>True, if succeeded, otherwise false.</returns>
        public override bool Show()
        {
            // Auto updates start in order and the chain stops at the first failure. The two
            // encoder steps return true when their parameter is not connected, but the others
            // return false. The one-time Update then runs only after every auto update has
            // started.
            var retVal = base.Show();

            if (retVal)
            {
                retVal = AutoUpdateLogicState(true);
            }

            if (retVal)
            {
                retVal = AutoUpdatePolarity(true);
            }

            if (retVal)
            {
                retVal = AutoUpdateFunctionality(true);
            }

            if (retVal)
            {
                retVal = AutoUpdateState(true);
            }

            if (retVal)
            {
                retVal = AutoUpdateSensorConfiguration(true);
            }

            if (retVal)
            {
                retVal = AutoUpdateDigitalIncrementalEncoder2Type(true);
            }

            if (retVal)
            {
                retVal = AutoUpdateAnalogIncrementalEncoderType(true);
            }

            if (retVal)
            {
                Update();
            }

            if (retVal)
            {
                retVal = ShowSubViewModels();
            }

            return retVal;
        }

        /// <summary>
        ///     Hides all sub-UiElements.
        /// </summary>
        /// <returns>True, if succeeded, otherwise false.</returns>
        public override bool Hide()
        {
            // Mirrors Show. The chain stops at the first failed step, so the remaining parameters
            // keep updating.
            var retVal = base.Hide();

            if (retVal)
            {
                retVal = AutoUpdateLogicState(false);
            }

            if (retVal)
            {
                retVal = AutoUpdatePolarity(false);
            }

            if (retVal)
            {
                retVal = AutoUpdateFunctionality(false);
            }

            if (retVal)
            {
                retVal = AutoUpdateState(false);
            }

            if (retVal)
            {
                retVal = AutoUpdateSensorConfiguration(false);
            }

            if (retVal)
            {
                retVal = AutoUpdateDigitalIncrementalEncoder2Type(false);
            }

            if (retVal)
            {
                retVal = AutoUpdateAnalogIncrementalEncoderType(false);
            }

            if (retVal)
            {
                retVal = HideSubViewModels();
            }

            return retVal;
        }

        /// <summary>
        ///     The method updates the view-model once for the first view time.
        /// </summary>
        private void Update()
        {
            // Marks the one-time refresh as running. RestartStateConnectionAsync waits on this
            // flag before it touches the state connection.
            _updateActive = true;

            UpdateLogicState();
            UpdatePolarity();
            // UpdateFunctionalitySelection also calls UpdateFunctionalities, so the list is
            // rebuilt twice on the first update.
            UpdateFunctionalities();
            UpdateFunctionalitySelection();
            UpdateActivityLed();
            UpdateDigitalOutputVisibility();
            UpdateState();

            _updateActive = false;
        }

        private void UpdateActivityLed()
        {
            UpdateActivityLed(_stateStructVariable);
        }

        /// <summary>
        ///     The method updates all functionality views.
        /// </summary>
        public void Refresh()
        {
            UpdateFunctionalities();
        }

        /// <summary>
        ///     Starts/stop auto update of the logic state.
        /// </summary>
        /// <param name="start">start auto update is true, stop auto update is false.</param>
        private bool AutoUpdateLogicState(bool start)
        {
            var retVal = false;
            if (_logicStateConnection != null)
            {
                retVal = start ? _logicStateConnection.StartAutoUpdate(ViewConnectedParameterPriority.Low) : _logicStateConnection.StopAutoUpdate();
            }

            return retVal;
        }

        /// <summary>
        ///     Starts/stop auto update of the polarity.
        /// </summary>
        /// <param name="start">start auto update is true, stop auto update is false.</param>
        private bool AutoUpdatePolarity(bool start)
        {
            var retVal = false;
            if (_polarityConnection != null)
            {
                retVal = start ? _polarityConnection.StartAutoUpdate(ViewConnectedParameterPriority.Low) : _polarityConnection.StopAutoUpdate();
            }

            return retVal;
        }

        /// <summary>
        ///     Starts/stop auto update of the functionality.
        /// </summary>
        /// <param name="start">start auto update is true, stop auto update is false.</param>
        private bool AutoUpdateFunctionality(bool start)
        {
            var retVal = false;
            if (_functionalityConnection != null)
            {
                retVal = start ? _functionalityConnection.StartAutoUpdate(ViewConnectedParameterPriority.Low) : _functionalityConnection.StopAutoUpdate();
            }

            return retVal;
        }

        /// <summary>
        ///     Starts/stops auto update of the state.
        /// </summary>
        /// <param name="start">start auto update is true, stop auto update is false.</param>
        private bool AutoUpdateState(bool start)
        {
            var retVal = false;
            if (_stateConnection != null)
            {
                retVal = start ? _stateConnection.StartAutoUpdate(ViewConnectedParameterPriority.Low) : _stateConnection.StopAutoUpdate();
            }

            return retVal;
        }

        /// <summary>
        ///     Starts/stops auto update of the sensor configuration.
        /// </summary>
        /// <param name="start">start auto update is true, stop auto update is false.</param>
        private bool AutoUpdateSensorConfiguration(bool start)
        {
            var retVal = false;
            if (_sensorConfigurationConnection != null)
            {
                retVal = start ? _sensorConfigurationConnection.StartAutoUpdate(ViewConnectedParameterPriority.Low) : _sensorConfigurationConnection.StopAutoUpdate();
            }

            return retVal;
        }

        /// <summary>
        ///     Starts/stops auto update of the IncrementalEncoder2 type.
        /// </summary>
        /// <param name="start">start auto update is true, stop auto update is false.</param>
        private bool AutoUpdateDigitalIncrementalEncoder2Type(bool start)
        {
            // Starts as true because the encoder 2 parameter is optional, as seen in
            // InitIncrementalEncoder2TypeConnection.
            var retVal = true;
            if (_digitalIncrementalEncoder2Type != null)
            {
                retVal = start ? _digitalIncrementalEncoder2Type.StartAutoUpdate(ViewConnectedParameterPriority.Low) : _digitalIncrementalEncoder2Type.StopAutoUpdate();
            }

            return retVal;
        }

        /// <summary>
        ///     Starts/stops auto update of the analog incremental type 2.
        /// </summary>
        /// <param name="start">start=true, stop=false.</param>
        private bool AutoUpdateAnalogIncrementalEncoderType(bool start)
        {
            var retVal = true;
            if (_analogIncrementalEncoderType != null)
            {
                retVal = start ? _analogIncrementalEncoderType.StartAutoUpdate(ViewConnectedParameterPriority.Low) : _analogIncrementalEncoderType.StopAutoUpdate();
            }

            return retVal;
        }

        /// <summary>
        ///     Creates HoldingBrakeFunctionalityViewModel.
        /// </summary>
        private void CreateHoldingBrakeFunctionalityViewModel()
        {
            // Created only once, so a second Initialize does not add a duplicate to
            // _subViewModelList.
            if ( _holdingBrakeFunctionalityViewModel == null )
            {
                _holdingBrakeFunctionalityViewModel = new HoldingBrakeFunctionalityViewModel(_axisProxy, Label, Functionality);
                _subViewModelList.Add(_holdingBrakeFunctionalityViewModel);
            }
        }

        /// <summary>
        ///     Updates functionality view-models.
        /// </summary>
        private void UpdateFunctionalityViewModels()
        {
            _holdingBrakeFunctionalityViewModel?.UpdateFunctionality();
        }

        /// <summary>
        ///     Shows all sub-viewmodels.
        /// </summary>
        /// <returns>True, if succeeded, otherwise false.</returns>
        private bool ShowSubViewModels()
        {
            var retVal = true;

            foreach (var subViewModel in _subViewModelList)
            {
                retVal = subViewModel.Show();
                if (!retVal)
                {
                    break;
                }
            }
            
            return retVal;
        }

        /// <summary>
        ///     Hides all sub-viewmodels.
        /// </summary>
        /// <returns>True, if succeeded, otherwise false.</returns>
        private bool HideSubViewModels()
        {
            var retVal = true;

            foreach (var subViewModel in _subViewModelList)
            {
                retVal = subViewModel.Hide();
                if (!retVal)
                {
                    break;
                }
            }

            return retVal;
        }

        #endregion
    }
}
