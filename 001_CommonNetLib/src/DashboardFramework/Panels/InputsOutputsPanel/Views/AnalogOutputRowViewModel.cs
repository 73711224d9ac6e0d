/*
 * Presents one analog output as a selectable list row that shows a read-only voltage, a list of
 * functionalities and an editable state for the chosen functionality. All three are backed by
 * parameter connections taken from a connection manager. Initialize in Maximized mode connects the
 * voltage, functionality-selection and per-functionality state parameters. Show starts their auto
 * updates and builds the state editor, Hide stops them and drops the state connections, and
 * Release disconnects everything. A functionality change, from the view or from the selection
 * parameter, makes every other row in the parent panel re-filter its list so that names held by
 * other rows are not offered. Communication status events toggle IsEnabled.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using CommonNetLib.Common;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Classes;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;
using CommonNetLib.DashboardFramework.Panels.Controls;
using CommonNetLib.DashboardFramework.Panels.InputsOutputsPanel.Classes;
using CommonNetLib.ManagedProxy.Axis;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.InputsOutputs;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager.Classes;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager.Definitions;
using CommonNetLib.ManagedProxy.StatusManager;
using CommonNetLib.ManagedProxy.StatusManager.Definitions;
using CommonNetLib.ManagedProxy.StatusManager.Events;
using CommonNetLib.MvvmFramework.Commands;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Interfaces;

namespace CommonNetLib.DashboardFramework.Panels.InputsOutputsPanel.Views
{
    /// <summary>
    /// Sibling filtering and notification depend on Parent being an AnalogOutputsPanelViewModel.
    /// With any other parent, the row keeps the unfiltered range and notifies no other row.
    /// </summary>
    public class AnalogOutputRowViewModel : UiElementViewModel
    {
        #region Attributes
        private readonly AxisProxy _axisProxy;
        private readonly AxisStatusManagerProxy _statusManager;
        private readonly ParameterViewConnectionManagerProxy _connectionManager;
        private readonly AnalogOutputProxy _analogOutputProxy;
        /// <summary>
        /// Captured from the constructing thread, so the row must be built on the dispatcher thread
        /// that owns its bindings. UpdateFunctionalityState marshals state-editor rebuilds to it.
        /// </summary>
        private readonly Dispatcher _uiDispatcher;
        private int _index = 0;

        private ICommand _rowSelectionCommand;
        private ICommand _functionalitySelectionChanged;
        private ICommand _resetAllFunctionalities;

        private bool _isEnabled;
        private bool _isNone;
        private bool _isSelected;

        private bool _isRowVisible;

        private string _functionality;
        private string _state;

        private List<string> _functionalities;

        private ViewConnectedParameterProxy _functionalityConnectedParameter;
        private ViewConnectedParameterProxy _voltageConnection;
        /// <summary>
        /// Holds one connection per state item of the output. It is filled by
        /// CreateFunctionalityStateConnections and cleared on Hide and Release.
        /// UpdateFunctionalityStateConnection picks the connection whose sub-index is the
        /// functionality value plus one.
        /// </summary>
        private List<ViewConnectedParameterProxy> _functionalityStateConnections;

        /// <summary>
        /// Numeric selection value that makes IsNone true. Sibling rows holding it are not treated
        /// as using a functionality when lists are filtered.
        /// </summary>
        private const int NoFunctionalityValue = 0xFF;
        /// <summary>
        /// Enum name that SetNoFunctionality writes to the selection parameter to clear this
        /// output's functionality.
        /// </summary>
        private const string NoFunctionality = "None";

        private ParameterEditWithoutContextMenuViewModel _voltageViewModel;
        private AnalogOutputStateEditViewModel _stateViewModel;
        #endregion

        #region Properties

        // Voltage ViewModel
        public ParameterEditWithoutContextMenuViewModel VoltageViewModel
        {
            get
            {
                // Created once on first read as a read-only editor with no label or spinner, then
                // reused. InitVoltageConnection binds it to the voltage connection.
                if (_voltageViewModel == null)
                {
                    _voltageViewModel =
                        new ParameterEditWithoutContextMenuViewModel()
                        {
                            ShowLabel = false,
                            IsSpinnerVisible = false,
                            IsReadOnly = true,
                            ResetAllFunctionalitiesAction = OnResetAllFunctionalities
                        };
                }
                return _voltageViewModel;
            }
        }

        // State ViewModel
        public AnalogOutputStateEditViewModel StateViewModel
        {
            get
            {
                // Acts as a placeholder editor until UpdateFunctionalityStateConnection replaces
                // it through the setter. The setter raises the change so the view rebinds to the
                // new instance.
                if (_stateViewModel == null)
                {
                    _stateViewModel =
                        new AnalogOutputStateEditViewModel()
                        {
                            ShowLabel = false,
                            IsSpinnerVisible = false,
                            IsReadOnly = false,
                            ResetAllFunctionalitiesAction = OnResetAllFunctionalities
                        };
                }
                return _stateViewModel;
            }
            set
            {
                _stateViewModel = value;
                OnPropertyChanged("StateViewModel");
            }
        }

        // Functionalities
        public List<string> Functionalities
        {
            get { return _functionalities; }
            set
            {
                _functionalities = value;
                OnPropertyChanged("Functionalities");
            }
        }

        // Functionalities range
        public List<string> FunctionalityRange
        {
            get
            {
                // Reads the full enum name list from the selection parameter on every access and
                // is empty when unconnected or when the range read fails. FilterUsedAnalogOutputs
                // removes entries from the list this returns.
                List<string> functionalities = new List<string>();
                if (_functionalityConnectedParameter != null)
                { 
                    List<string> range = new List<string>();
                    if (_functionalityConnectedParameter != null && _functionalityConnectedParameter.GetEnumRange(ref range))
                    {
                        functionalities = range;
                    }
                }
                return functionalities;
            }
        }

        // Functionality
        public string Functionality
        {
            // Normalizes a null backing field to an empty string, so bindings and comparisons
            // never see null.
            get { return _functionality ?? (_functionality = string.Empty); }
            set
            {
                // The guard suppresses notifications when the name is unchanged.
                // FunctionalityValue is notified as well, although its getter reads the parameter
                // and not this field.
                if (_functionality != value)
                {
                    _functionality = value;
                    OnPropertyChanged("Functionality");
                    OnPropertyChanged("FunctionalityValue");
                }
            }
        }

        // Functionality Value
        public long FunctionalityValue
        {
            get
            {
                // Read from the connection on each access rather than cached, so it reflects the
                // parameter's current value. It is 0 when the row is not connected or the read
                // fails.
                long functionalityValue = 0;
                if (_functionalityConnectedParameter != null)
                {
                    string valueAsString = string.Empty;
                    long value = 0;
                    if (_functionalityConnectedParameter != null && _functionalityConnectedParameter.GetValue(ref value, ref valueAsString))
                    {
                        functionalityValue = value;
                    }
                }
                return functionalityValue;
            }
        }

        public bool IsNone
        {
            get { return _isNone; }

            set
            {
                _isNone = value;
                OnPropertyChanged("IsNone");
            }
        }

        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                _isSelected = value;
                OnPropertyChanged("IsSelected");
            }
        }

        // State
        public string State
        {
            get { return _state; }

            set
            {
                _state = value;
                OnPropertyChanged("State");
            }
        }

        // IsEnabled
        public bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                _isEnabled = value;
                OnPropertyChanged("IsEnabled");
            }
        }

        /// <summary>
        /// Denna action anropas i funkionen OnResetAllFunctionalities
        /// </summary>
        public Action<RoutedEventArgs> ResetAllFunctionalitiesAction { get; set; }

        public bool IsRowVisible
        {
            get { return _isRowVisible; }
            set
            {
                _isRowVisible = value;
                OnPropertyChanged("IsRowVisible");
            }
        }

        public int Index
        {
            get { return _index; }
            set {
                _index = value;
                OnPropertyChanged("Index");
            }
        }

        // Commands
        public ICommand RowSelectionCommand
        {
            // Always executable. The handler selects the list item that contains the clicked
            // element.
            get { return _rowSelectionCommand ?? (_rowSelectionCommand = new DelegateCommand<RoutedEventArgs>(OnRowSelectionCommand, e => true)); }
        }

        public ICommand FunctionalitySelectionChanged
        {
            get { return _functionalitySelectionChanged ?? (_functionalitySelectionChanged = new DelegateCommand<RoutedEventArgs>(OnFunctionalitySelectionChanged, e => true)); }
        }

        public ICommand ResetAllFunctionalities
        {
            get
            {
                // The delegate is captured when the command is first created. A later change to
                // ResetAllFunctionalitiesAction does not reach this command, whereas
                // OnResetAllFunctionalities reads the property at call time.
                return _resetAllFunctionalities ?? (_resetAllFunctionalities = new DelegateCommand<RoutedEventArgs>(ResetAllFunctionalitiesAction, e => true));
            }
        }

        #endregion

        #region Methods

        // ViewModel
        public AnalogOutputRowViewModel(AxisProxy axisProxy, AxisStatusManagerProxy statusManager,
            ParameterViewConnectionManagerProxy connectionManager, AnalogOutputProxy analogOutputProxy)
            : base(nameof(AnalogOutputRowViewModel))
        {
            _axisProxy = axisProxy;
            _statusManager = statusManager;
            _connectionManager = connectionManager;
            _analogOutputProxy = analogOutputProxy;
            // Captured here so that UpdateFunctionalityState can later compare the calling thread
            // with the constructing thread.
            _uiDispatcher = Dispatcher.CurrentDispatcher;

            // Sets IsEnabled from the current status before subscribing, so the row starts in the
            // right state even if no status event arrives.
            InitCommunicationStatus();
            InitEvents();

            // The label comes from the proxy here and is set again when InitVoltageConnection
            // connects successfully.
            Label = analogOutputProxy.Label;
        }

        /// <summary>
        /// Funktionen uppdaterar en rad styrning
        /// </summary>
        private void UpdateControl(
            CommunicationStatus communicationStatus)
        {
            // Unknown, Paused and Offline disable the row; every other status enables it.
            if (CommunicationStatus.Unknown == communicationStatus
                || CommunicationStatus.Paused == communicationStatus
                || CommunicationStatus.Offline == communicationStatus)
            {
                IsEnabled = false;
            }
            else
            {
                IsEnabled = true;
            }
        }

        private void OnRowSelectionCommand(RoutedEventArgs e)
        {
            if (e != null)
            {
                // Walks up the visual tree from the element that raised the event until it reaches
                // the first enclosing ListBoxItem. If none exists, nothing is selected.
                DependencyObject dependencyObject = e.OriginalSource as DependencyObject;
                while (dependencyObject != null)
                {
                    ListBoxItem listBoxItem = dependencyObject as ListBoxItem;
                    if (listBoxItem != null)
                    {
                        // Selecting the container makes this row the list's selection even when
                        // the click landed on a nested control inside the row.
                        listBoxItem.IsSelected = true;
                        return;
                    }
                    dependencyObject = VisualTreeHelper.GetParent(dependencyObject);
                }
            }
        }

        private bool GetParameterModelValue(IParameterModel model, out long value)
        {
            // Numeric overload: it yields the raw parameter value, and yields 0 with false when
            // the model is null or the read fails.
            bool success = false;

            string valueAsString = string.Empty;
            long tempValue = 0;
            value = 0;
            if (model != null && model.GetValue(ref tempValue, ref valueAsString))
            {
                value = tempValue;
                success = true;
            }

            return success;
        }

        /// <summary>
        /// Text overload: it reads in Enum format, so the result is the enum name, and yields an
        /// empty string with false on a null model or failed read.
        /// </summary>
        private bool GetParameterModelValue(IParameterModel model, out string value)
        {
            bool success = false;

            string valueAsString = string.Empty;
            string tempValue = string.Empty;
            value = string.Empty;
            if (model != null && model.GetValue(ref tempValue, ref valueAsString, ValueFormat.Enum))
            {
                value = tempValue;
                success = true;
            }

            return success;
        }

        /// <summary>
        /// Handles Changed on the selection parameter. It mirrors the new value into IsNone and
        /// Functionality, rebuilds the state editor and tells the other rows to re-filter.
        /// </summary>
        private void OnFunctionalitySelectionChanged(object sender, GenericEventArgs<IParameterModel> args)
        {
            if (args != null)
            {
                long value;
                if (GetParameterModelValue(args.Parameter, out value))
                {
                    // Example: a changed value of 255 (0xFF) sets IsNone to true, and any other
                    // successfully read value sets it to false.
                    IsNone = (value == NoFunctionalityValue);
                }

                string stringValue;
                if (GetParameterModelValue(args.Parameter, out stringValue))
                {
                    Functionality = stringValue;
                }

                // The state editor is rebuilt before siblings re-filter. UpdateFunctionalityState
                // runs synchronously, even across threads.
                UpdateFunctionalityState();
                UpdateSiblingFunctionalities();
            }
        }

        private void OnFunctionalitySelectionChanged(RoutedEventArgs e)
        {
            // Handles a selection in the view's selector. Null or empty selections are ignored, so
            // clearing the selector does not write anything.
            Selector selector = e?.Source as Selector;
            if (selector != null)
            {
                string selectedValue = selector.SelectedValue as string;
                if (selectedValue != null && !string.IsNullOrEmpty(selectedValue))
                {
                    string currentFunctionality = Functionality;

                    // The new name is shown immediately and the previous one is restored if the
                    // write does not go through.
                    Functionality = selectedValue;

                    // SetFunctionality also returns false when the parameter already holds the
                    // selected name. In that case the previous name is restored.
                    if (!SetFunctionality(selectedValue))
                    {
                        ResetFunctionality(currentFunctionality);
                    }
                }
            }
        }

        private bool SetFunctionalityConnectedParameter(string functionality)
        {
            bool success = false;
            if (_functionalityConnectedParameter != null)
            {
                // Writes the enum name as a string and returns false when the row is not
                // connected.
                success = _functionalityConnectedParameter.SetValue(functionality);
            }
            return success;
        }

        private bool SetFunctionality(string newFunctionality)
        {
            bool success = false;
            if (!string.IsNullOrEmpty(newFunctionality))
            {
                // The output proxy is updated first and regardless of whether the parameter write
                // succeeds.
                if (_analogOutputProxy != null &&
                    _analogOutputProxy.Functionality != newFunctionality)
                {
                    _analogOutputProxy.Functionality = newFunctionality;
                }

                string newValue;
                if (GetFunctionalityConnectedParameter(out newValue))
                {
                    // The write is skipped when the connection already reports the same name.
                    // Example: with "None" already read back, selecting "None" returns false and
                    // sends nothing.
                    if (newValue != newFunctionality &&
                        SetFunctionalityConnectedParameter(newFunctionality))
                    {
                        // The other rows are told to re-filter only after a successful write,
                        // since their lists depend on this row's FunctionalityValue.
                        UpdateSiblingFunctionalities();
                        success = true;
                    }
                }
            }

            return success;
        }

        private void ResetFunctionality(string functionality)
        {
            Functionality = functionality;
        }

        private void UpdateSiblingFunctionalities()
        {
            // Every other row in the parent panel re-reads its range and removes names now held
            // elsewhere. This row is skipped by reference equality.
            AnalogOutputsPanelViewModel analogOutputsViewModel = Parent as AnalogOutputsPanelViewModel;
            if (analogOutputsViewModel != null)
            {
                foreach (AnalogOutputRowViewModel rowViewModel in analogOutputsViewModel.RowViewModelsList)
                {
                    if (!rowViewModel.Equals(this))
                    {
                        rowViewModel.UpdateFunctionalities();
                    }
                }
            }
        }

        private void OnCommunicationStateChanged(object sender, CommunicationStatusChangedEventArgs args)
        {
            UpdateControl(args.NewStatus);
        }

        private void OnResetAllFunctionalities(RoutedEventArgs e)
        {
            if (ResetAllFunctionalitiesAction != null)
            {
                ResetAllFunctionalitiesAction(e);
            }
        }

        /// <summary>
        /// Denna metod anropas från "Show". Den anropas även vid andra tillfällen.
        /// </summary>
        private void UpdateFunctionalities()
        {
            // Starts from a fresh read of the full range and then removes names held by other
            // rows. The result is published through the Functionalities setter so the view
            // refreshes.
            List<string> filteredFunctionalities;
            FilterUsedAnalogOutputs(FunctionalityRange, out filteredFunctionalities);
            Functionalities = filteredFunctionalities;
        }

        private void FilterUsedAnalogOutputs(List<string> functionalities, out List<string> result)
        {
            // The result is the same list instance as the input, so every removal edits the list
            // from FunctionalityRange in place.
            result = functionalities;
            AnalogOutputsPanelViewModel analogOutputsViewModel = Parent as AnalogOutputsPanelViewModel;
            if (analogOutputsViewModel != null)
            {
                foreach (AnalogOutputRowViewModel rowViewModel in analogOutputsViewModel.RowViewModelsList)
                {
                    // Example: if another row's value is 3 with name "X", "X" is removed here. A
                    // sibling whose value is 0xFF removes nothing.
                    if (!rowViewModel.Equals(this))
                        if (rowViewModel.FunctionalityValue != NoFunctionalityValue)
                        {
                            result?.Remove(rowViewModel.Functionality);
                        }
                }

                // Values 0 and 24, and likewise 1 and 25, are treated as pairs. If any other row
                // holds either value of a pair, the names of both values are removed from this
                // row's list.
                MutualFunctionalityExclusion(result, analogOutputsViewModel, 0, 24);
                MutualFunctionalityExclusion(result, analogOutputsViewModel, 1, 25);
            }
        }

        private void MutualFunctionalityExclusion(List<string> functionalities, AnalogOutputsPanelViewModel analogOutputsViewModel, long firstFunctionality, long secondFunctionality)
        {
            // Both names are looked up through this row's own enum range. A value with no entry in
            // that range is skipped without error.
            foreach (AnalogOutputRowViewModel rowViewModel in analogOutputsViewModel.RowViewModelsList)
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

        private bool GetFunctionality(long functionalityValue, out string functionality)
        {
            bool success = false;
            functionality = string.Empty;

            List<long> functionalityValues = new List<long>();
            List<string> functionalities = new List<string>();
            // Requests the range twice, once as values and once as names, and treats the two lists
            // as parallel. A mismatch in their counts or a failed read yields false with an empty
            // name.
            if (_functionalityConnectedParameter != null && _functionalityConnectedParameter.GetEnumRange(
                    ref functionalityValues) && (_functionalityConnectedParameter != null && (_functionalityConnectedParameter.GetEnumRange(ref functionalities) && functionalities.Count == functionalityValues.Count)))
                for (int i = 0; i < functionalityValues.Count; ++i)
                {
                    // Example: values [0, 1, 24] with names [a, b, c] and a lookup of 24 give "c".
                    if (functionalityValues[i] == functionalityValue)
                    {
                        functionality = functionalities[i];
                        success = true;
                        break;
                    }
                }
            return success;
        }

        private void UpdateFunctionalityFromConnectedParameter()
        {
            long functionalityValue;
            // Used after auto update starts in Show to sync IsNone and Functionality with the
            // parameter's current value. Each field is left unchanged if its read fails.
            if (GetFunctionalityConnectedParameterValue(out functionalityValue))
            {
                IsNone = (functionalityValue == NoFunctionalityValue);
            }

            string newValue;
            if (GetFunctionalityConnectedParameter(out newValue))
            {
                Functionality = newValue;
            }
        }

        private bool GetFunctionalityConnectedParameter(out string functionality)
        {
            bool success = false;
            functionality = string.Empty;

            if (_functionalityConnectedParameter != null)
            {
                string valueAsString = string.Empty;
                string value = string.Empty;
                if (_functionalityConnectedParameter.GetValue(ref value, ref valueAsString, ValueFormat.Enum))
                {
                    functionality = value;
                    success = true;
                }
            }

            return success;
        }

        private bool GetFunctionalityConnectedParameterValue(out long functionalityValue)
        {
            bool success = false;
            // Preset to 0xFF, so the out value reads as no functionality whenever the connection
            // is missing.
            functionalityValue = NoFunctionalityValue;
            if (_functionalityConnectedParameter != null)
            {
                string valueAsString = string.Empty;
                if (_functionalityConnectedParameter.GetValue(ref functionalityValue, ref valueAsString))
                {
                    success = true;
                }
            }
            return success;
        }

        private bool GetFunctionalitySelectionAddress(out ushort index, out byte subIndex)
        {
            bool success = false;

            index = 0;
            subIndex = 0;
            // Returns false with a zero address when the proxy or its selection parameter is
            // missing, so InitFunctionalityConnection does not connect.
            if (_analogOutputProxy?.FunctionalitySelectionParameter != null)
            {

                index = _analogOutputProxy.FunctionalitySelectionParameter.Index;
                subIndex = _analogOutputProxy.FunctionalitySelectionParameter.SubIndex;
                success = true;
            }

            return success;
        }

        

        public void SetNoFunctionality()
        {
            // Does nothing unless the selection parameter is connected, that is, between a
            // Maximized Initialize and Release.
            if (_functionalityConnectedParameter != null)
            {
                SetFunctionality(NoFunctionality);
            }
        }

        #region Private Methods

        private void InitCommunicationStatus()
        {
            // Reads the status manager's current status once. Later changes arrive through the
            // axis proxy's event.
            UpdateControl(_statusManager.CommunicationStatus);
        }

        private void InitEvents()
        {
            // Status changes are taken from the axis proxy, while the initial status comes from
            // the status manager.
            _axisProxy.CommunicationStateChanged += OnCommunicationStateChanged;
        }

        #endregion

        #region Initialize

        public override bool Initialize(object source, UiElementInitializeMode mode)
        {
            bool success = true;

            // Parameters are connected only in Maximized mode, and other modes go straight to the
            // base initialization.
            if (UiElementInitializeMode.Maximized == mode)
            {
                success = ConnectViewModelParameters();
            }


            if (success)
            {
                // The base initialization runs only after the connections succeed, so a failed
                // connect also fails Initialize.
                success = base.Initialize(source, mode);
            }

            return success;
        }

        private bool ConnectViewModelParameters()
        {
            // Connects in order voltage, selection, then state items, and stops at the first
            // failure. Connections made before the failure are left in place.
            bool success = InitVoltageConnection();
            if (success)
            {
                success = InitFunctionalityConnection();
            }
            if (success)
            {
                success = CreateFunctionalityStateConnections();
            }
            return success;
        }

        private bool GetVoltageAddress(out ushort index, out byte subIndex)
        {
            bool success = false;

            index = 0;
            subIndex = 0;
            // The voltage address is the state parameter of the output proxy. Without it, no
            // voltage connection is made.
            if (_analogOutputProxy?.StateParameter != null)
            {

                index = _analogOutputProxy.StateParameter.Index;
                subIndex = _analogOutputProxy.StateParameter.SubIndex;
                success = true;
            }
            return success;
        }

        private bool InitVoltageConnection()
        {
            bool success = false;

            byte index = 1;
            ushort subIndex;

            // The address is passed to ConnectParameter in the order GetVoltageAddress returns it,
            // index then sub-index.
            if (_connectionManager != null && GetVoltageAddress(out subIndex, out index))
            {
                success = _connectionManager.ConnectParameter(subIndex, index, out _voltageConnection);
            }

            if (success)
            {
                // Voltage is read from cache. Its auto update starts only in Show.
                _voltageConnection.ReadAccessMode = ReadAccessMode.Cache;
                VoltageViewModel.InitModel(_voltageConnection);
                Label = _analogOutputProxy != null ? _analogOutputProxy.Label : $"Analog output {index}";
            }

            return success;
        }

        private void ReleaseFunctionalityStateConnections()
        {
            if (_functionalityStateConnections != null && _connectionManager != null)
            {
                foreach (ViewConnectedParameterProxy item in _functionalityStateConnections)
                {
                    // Each connection is first unbound from the state editor, then its auto update
                    // is stopped, and only then is it disconnected. Reading StateViewModel here
                    // creates the placeholder if none exists.
                    StateViewModel.ReleaseModel(item);
                    item.StopAutoUpdate();
                    _connectionManager.DisconnectParameter(item);
                }
                // The list instance is kept but emptied, so Show's count check recreates the
                // connections.
                _functionalityStateConnections.Clear();
            }
        }

        /// <summary>
        /// Denna metod anropas från "ConnectViewModelParameters".
        /// </summary>
        private bool CreateFunctionalityStateConnections()
        {
            bool success = false;
            // Existing connections are released first, so repeated calls from Initialize and Show
            // do not leave old connections open.
            ReleaseFunctionalityStateConnections();
            if (_analogOutputProxy?.FuncStateItems != null && _connectionManager != null)
            {
                _functionalityStateConnections = new List<ViewConnectedParameterProxy>();
                foreach (AnalogOutputFunctionalityStateProxy stateItem in _analogOutputProxy.FuncStateItems)
                {
                    IParameterModel parameterModel = stateItem.StateParameter;
                    if (parameterModel != null)
                    {
                        ViewConnectedParameterProxy stateValueConnection;
                        if (_connectionManager.ConnectParameter(parameterModel.Index, parameterModel.SubIndex, out stateValueConnection))
                        {
                            // Unlike the voltage and selection connections, state connections read
                            // online and start low-priority auto update as soon as they are
                            // created.
                            stateValueConnection.ReadAccessMode = ReadAccessMode.Online;
                            stateValueConnection.StartAutoUpdate(ViewConnectedParameterPriority.Low);
                            _functionalityStateConnections.Add(stateValueConnection);
                            // Success means at least one state item connected. Example: with three
                            // items of which only one connects, the result is true and the list
                            // holds one entry.
                            success = true;
                        }
                    }
                }
            }

            return success;
        }

        /// <summary>
        /// Denna funktion anropas från "UpdateFunctionalityState."
        /// </summary>
        private bool UpdateFunctionalityStateConnection()
        {
            bool success = false;

            if (_functionalityStateConnections != null)
            {
                // Returns true whenever the list exists, even if no connection matches. In that
                // case StateViewModel is left as it was.
                success = true;
                foreach (ViewConnectedParameterProxy stateConnection in _functionalityStateConnections)
                {
                    // Example: functionality value 3 selects the connection with sub-index 4. For
                    // value 0xFF, the target is sub-index 256.
                    if (stateConnection.SubIndex == (FunctionalityValue + 1))
                    {
                        AnalogOutputStateEditViewModel stateViewModel =
                            new AnalogOutputStateEditViewModel()
                            {
                                ShowLabel = false,
                                IsSpinnerVisible = false,
                                IsReadOnly = false,
                                ResetAllFunctionalitiesAction = OnResetAllFunctionalities
                            };

                        stateViewModel.InitModel(stateConnection);
                        stateViewModel.InitModelData();
                        // A new editor is built for each match and assigned through the setter,
                        // which notifies the view.
                        StateViewModel = stateViewModel;
                        break;
                    }
                }
            }
            return success;
        }

        private bool InitFunctionalityConnection()
        {
            bool success = false;
            ushort subIndex;
            byte index;

            if (_connectionManager != null && GetFunctionalitySelectionAddress(out subIndex, out index))
            {
                // Without a selection address or connection manager, success stays false and
                // Changed is never subscribed.
                success = _connectionManager.ConnectParameter(subIndex, index,
                    out _functionalityConnectedParameter);
            }

            if (success)
            {
                // The current value is read once online before Changed is subscribed.
                ReadFunctionalityOnline();
                _functionalityConnectedParameter.Changed += OnFunctionalitySelectionChanged;
            }

            return success;
        }

        private void ReadFunctionalityOnline()
        {
            // The read value is discarded. The call only performs one read in Online mode before
            // the connection goes back to Cache mode for later reads.
            long functionalityValue = 0;
            string stringFunctionalityValue = string.Empty;
            if (_functionalityConnectedParameter != null)
            {
                _functionalityConnectedParameter.ReadAccessMode = ReadAccessMode.Online;
                _functionalityConnectedParameter.GetValue(ref functionalityValue, ref stringFunctionalityValue);
                _functionalityConnectedParameter.ReadAccessMode = ReadAccessMode.Cache;
            }
        }

        #endregion

        #region Release
        public override bool Release(object source, UiElementInitializeMode mode)
        {
            // Disconnects only in Maximized mode, matching the mode in which Initialize connects.
            if (UiElementInitializeMode.Maximized == mode)
            {
                DisconnectViewModelParameters();
            }
            return base.Release(source, mode);
        }

        private void DisconnectViewModelParameters()
        {
            if (_connectionManager != null)
            {
                // Voltage, then selection, then state connections are released.
                ReleaseVoltageConnection();
                ReleaseFunctionalityConnection();
                ReleaseFunctionalityStateConnections();
            }
        }

        private void ReleaseFunctionalityConnection()
        {
            if (_connectionManager != null && _functionalityConnectedParameter != null)
            {
                _connectionManager.DisconnectParameter(_functionalityConnectedParameter);
                // Nulled so that auto-update, read and SetNoFunctionality guards treat the row as
                // unconnected.
                _functionalityConnectedParameter = null;
            }
        }

        private void ReleaseVoltageConnection()
        {
            if (_connectionManager != null && _voltageConnection != null)
            {
                _connectionManager.DisconnectParameter(_voltageConnection);
                _voltageConnection = null;
            }
        }
        #endregion

        public override bool Show()
        {
            // Runs in order: base show, selection auto update with list refresh, voltage auto
            // update, state connections if Hide removed them, then the state editor. Each step
            // runs only if the previous one succeeded.
            bool success = base.Show();
            if (success)
            {
                success = AutoUpdateFunctionality(true);
            }

            if (success)
            {
                success = AutoUpdateVoltage(true);
            }

            // Hide empties the state connections, so a later Show recreates them here before the
            // state editor is built.
            if (success && (_functionalityStateConnections == null || _functionalityStateConnections.Count == 0))
            {
                success = CreateFunctionalityStateConnections();
            }

            if (success)
            {
                // The state editor is built last because it needs both the state connections and
                // the current FunctionalityValue.
                success = UpdateFunctionalityState();
            }

            return success;
        }

        public void Refresh()
        {
            // Recomputes this row's filtered list from outside the row, for example after another
            // row's selection changes.
            UpdateFunctionalities();
        }

        public override bool Hide()
        {
            bool success = base.Hide();
            if (success)
            {
                success = AutoUpdateFunctionality(false);
            }

            if (success)
            {
                success = AutoUpdateVoltage(false);
            }
            // State connections are released even when an earlier step failed, so a hidden row
            // keeps no state connections.
            ReleaseFunctionalityStateConnections();
            return success;
        }

        /// <summary>
        /// Denna funktion anropas från "Show" & "Hide" för att starta eller stoppa auto uppdatering av funktionalitet, detta sker med hjälp av "_functionalityConnectedParameter.StartAutoUpdate()".
        /// </summary>
        private bool AutoUpdateFunctionality(bool start)
        {
            bool success = false;
            if (_functionalityConnectedParameter != null)
            {
                if (start)
                {
                    // The list refresh and value sync run even if StartAutoUpdate reports failure.
                    // Only the returned value reflects that result.
                    success=_functionalityConnectedParameter.StartAutoUpdate(ViewConnectedParameterPriority.Low);
                    UpdateFunctionalities();
                    UpdateFunctionalityFromConnectedParameter();
                }
                else
                {
                    success=_functionalityConnectedParameter.StopAutoUpdate();
                }
            }
            return success;
        }

        /// <summary>
        /// Denna funktion anropas från "Show" & "Hide" för att starta eller stoppa auto uppdatering av voltage, detta sker med hjälp av "_voltageConnection.StartAutoUpdate()".
        /// </summary>
        private bool AutoUpdateVoltage(bool start)
        {
            bool success = false;
            if (_voltageConnection != null)
            {
                if (start)
                {
                    success=_voltageConnection.StartAutoUpdate(ViewConnectedParameterPriority.Low);
                    // The editor's data is loaded after auto update starts, so it reads the
                    // connection in cache mode.
                    VoltageViewModel.InitModelData();
                }
                else
                {
                    success=_voltageConnection.StopAutoUpdate();
                }
            }
            return success;
        }

        private bool UpdateFunctionalityState()
        {
            // The dispatcher captured at construction owns the row, so calls from other threads
            // are marshalled to it.
            Dispatcher dispatcher = _uiDispatcher;

            bool result = false;

            if (dispatcher.CheckAccess())
            {
                result = UpdateFunctionalityStateConnection();
            }
            else
            {
                // Invoke is synchronous, so result is assigned before this method returns on the
                // calling thread.
                dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                {
                    result = UpdateFunctionalityStateConnection();
                }));
            }

            return result;
        }
        #endregion
    }
}
