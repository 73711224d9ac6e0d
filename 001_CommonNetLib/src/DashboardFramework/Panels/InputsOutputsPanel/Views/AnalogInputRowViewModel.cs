/*
 * Backs one row of an analog-input list: it shows the input's voltage, lets the user pick a
 * functionality for the input from a drop-down, and shows a state value that depends on that
 * choice. Initialize in Maximized mode connects the device parameters and creates two setpoint
 * sub-view models, Show starts their automatic updates and loads the current values, Hide stops
 * them, and Release disconnects them. Rows share state through the parent
 * AnalogInputsPanelViewModel: each row removes functionalities already taken by its siblings from
 * its own list and tells the siblings to rebuild theirs when its choice changes. Device-driven
 * updates are marshalled to the dispatcher captured at construction.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using CommonNetLib.Common;
using CommonNetLib.CommunicationModel.Definitions;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Classes;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Interfaces;
using CommonNetLib.DashboardFramework.BaseClasses;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;
using CommonNetLib.DashboardFramework.Controls.AnalogInput;
using CommonNetLib.DashboardFramework.Panels.Controls;
using CommonNetLib.DashboardFramework.Panels.InputsOutputsPanel.Classes;
using CommonNetLib.ManagedProxy.Axis;
using CommonNetLib.ManagedProxy.Axis.Interfaces;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.InputsOutputs;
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
    public class AnalogInputRowViewModel : UiElementViewModel
    {
        #region [misc]

        /// <summary>
        /// Localized text for the "None" functionality. It is read once in the constructor and
        /// written to the device by SetNoFunctionality.
        /// </summary>
        private readonly string _noFunctionality;

        private readonly AxisProxy _axisProxy;

        private readonly AxisStatusManagerProxy _statusManager;

        private readonly ParameterViewConnectionManagerProxy _connectionManager;

        private readonly AnalogInputProxy _analogInputProxy;

        /// <summary>
        /// Dispatcher of the constructing thread. SetFunctionalitySettingsVisibility,
        /// OnSubControlSelected, UpdateFunctionalityState and the two setpoint factories marshal to
        /// it through CheckAccess, so the row must be constructed on the UI thread.
        /// </summary>
        private readonly Dispatcher _uiDispatcher;

        private long _outputCurrentLimitValue;

        private long _nominalCurrentValue;

        private string _nominalCurrentUnit;

        private long _functionalityValue;

        private ICommand _functionalitySelectionChanged;

        private ICommand _resetAllFunctionalities;

        private ICommand _rowSelectionCommand;

        private ICommand _toggleSettingsVisibility;

        private bool _isEnabled;

        private bool _isFunctionalityVisible = true;

        private bool _isFunctionalitySettingsVisible;

        private bool _isNone;

        private bool _isFunctionalityWithSettings;

        private bool _isSelected;

        private List<string> _functionalities;

        private string _functionality;

        private string _state;

        /// <summary>
        /// One entry per FuncStateItems item, in the same order, with null where connecting failed;
        /// GetSelectedFunctionalityParameter depends on this positional pairing.
        /// </summary>
        private List<ViewConnectedParameterProxy> _functionalityStateConnections;

        /// <summary>
        /// Device parameter holding the selected functionality. It is read both as a number
        /// (FunctionalityValue) and as enum text (Functionality), and it is written when the user
        /// picks a new entry.
        /// </summary>
        private ViewConnectedParameterProxy _functionalityConnectedParameter;

        private ViewConnectedParameterProxy _voltageValueConnection;

        private ViewConnectedParameterProxy _outputCurrentLimitValueConnection;

        private ViewConnectedParameterProxy _nominalCurrentValueConnection;

        private ParameterReadOnlyEditViewModel _stateViewModel;

        private ParameterEditWithoutContextMenuViewModel _voltageValueViewModel;

        /// <summary>
        /// Set only while the state view model is built for SetValueCurrent; the nominal-current
        /// and current-limit handlers push new values into it while it exists.
        /// </summary>
        private AnalogInputStateConverterModel _analogInputStateConverterModel;

        private AnalogInputSetpointFunctionViewModel _analogInputSetValueCurrentFunctionViewModel;

        private AnalogInputSetpointFunctionViewModel _analogInputSetValueVelocityFunctionViewModel;

        public AnalogInputRowViewModel(AxisProxy axisProxy, AxisStatusManagerProxy statusManager,
            ParameterViewConnectionManagerProxy connectionManager, AnalogInputProxy analogInputProxy)
            : base("AnalogInputRowViewModel")
        {
            // The constructor only stores dependencies and prepares UI state; no device parameter
            // is connected until Initialize runs in Maximized mode.
            _axisProxy = axisProxy;
            _statusManager = statusManager;
            _connectionManager = connectionManager;
            _analogInputProxy = analogInputProxy;
            // Dispatcher.CurrentDispatcher returns the dispatcher of the calling thread and
            // creates one if the thread has none, so this ties the row to the constructing thread.
            _uiDispatcher = Dispatcher.CurrentDispatcher;
            // Read the 'None' feature functionality.
            _noFunctionality = (String)ResourceDictionaries.ResourceDictionary[ResourceKeys.LabelNone];

            // Visibility depends only on whether an AnalogInputProxy was supplied;
            // InitFunctionalityConnection, CreateFunctionalityStateConnections and
            // AutoUpdateFunctionality all skip their work when it is false.
            UpdateFunctionalityVisible();

            // Set the current status of the communication, e.g. OK or NOK
            InitCommunicationStatus();

            // Register to all required events
            InitEvents();

            // Load the resources
            InitResources();
        }

        #endregion

        #region [Properties]

        /// <summary>
        /// Null-conditional, so this yields null when no axis proxy was given; callers such as
        /// GetVoltageValueAddress dereference it without checking.
        /// </summary>
        private IAxisInfo AxisInfo => _axisProxy?.AxisInfo;

        public ParameterReadOnlyEditViewModel StateViewModel
        {
            // Built lazily from the current FunctionalityValue. When no state connection matches,
            // the factory returns null and nothing is cached, so the next read tries again.
            get => _stateViewModel ?? (_stateViewModel = CreateFunctionalStateViewModel());
            set
            {
                _stateViewModel = value;
                OnPropertyChanged("StateViewModel");
            }
        }

        public ParameterEditWithoutContextMenuViewModel VoltageValueViewModel
        {
            get
            {
                // Created on first access and reused; it is read-only and unlabelled because the
                // row supplies its own label. InitVoltageValueConnection binds it to the voltage
                // connection.
                return _voltageValueViewModel ?? (_voltageValueViewModel = new ParameterEditWithoutContextMenuViewModel
                {
                    ShowLabel = false,
                    IsSpinnerVisible = false,
                    IsReadOnly = true,
                    ResetAllFunctionalitiesAction = OnResetAllFunctionalities
                });
            }
        }

        /// <summary>
        /// A new list is built on every read and is empty when the functionality parameter is not
        /// connected or its enum range cannot be read. This lets FilterUsedAnalogInputs remove
        /// entries without touching a shared list.
        /// </summary>
        private List<string> FunctionalityRange
        {
            get
            {
                var result = new List<string>();
                if (_functionalityConnectedParameter != null)
                {
                    var functionalities = new List<string>();
                    // The null test is repeated from the outer if and changes nothing.
                    if (_functionalityConnectedParameter != null && _functionalityConnectedParameter.GetEnumRange(ref functionalities))
                    {
                        result = functionalities;
                    }
                }
                return result;
            }
        }

        public AnalogInputSetpointFunctionViewModel AnalogInputSetValueCurrentFunctionViewModel => _analogInputSetValueCurrentFunctionViewModel;

        public AnalogInputSetpointFunctionViewModel AnalogInputSetValueVelocityFunctionViewModel => _analogInputSetValueVelocityFunctionViewModel;

        public ResourceDictionary ResourceDictionary { get; private set; }

        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                _isSelected = value;
                OnPropertyChanged("IsSelected");
            }
        }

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

        public bool IsFunctionalityVisible
        {
            get => _isFunctionalityVisible;
            set
            {
                _isFunctionalityVisible = value;
                OnPropertyChanged("IsFunctionalityVisible");
            }
        }

        public bool IsFunctionalitySettingsVisible
        {
            get => _isFunctionalitySettingsVisible;
            set
            {
                _isFunctionalitySettingsVisible = value;
                OnPropertyChanged("IsFunctionalitySettingsVisible");
            }
        }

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

        public string Functionality
        {
            get
            {
                // A null backing value is replaced by the empty string, so bindings and
                // comparisons never see null.
                return _functionality ?? (_functionality = String.Empty);
            }
            set
            {
                // Notifies only on a real change. Through the self-subscription set up in
                // InitEvents, that notification also triggers OnFunctionalityChanged.
                if (_functionality != value)
                {
                    _functionality = value;
                    OnPropertyChanged("Functionality");
                }
            }
        }

        public long FunctionalityValue
        {
            get
            {
                return _functionalityValue;
            }

            set
            {
                // Unlike Functionality this always notifies, and the derived flags below are
                // recomputed from it on each read.
                _functionalityValue = value;
                OnPropertyChanged("FunctionalityValue");
            }
        }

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
        /// Both flags are computed from FunctionalityValue on each read, so they only refresh in
        /// the UI when a change notification is raised for them by hand.
        /// </summary>
        public bool IsCurrentFunctionalityWithSettings => IsPredefinedFunctionalitySet(AnalogInputEnumerationConverter.EPredefinedFunctionality.SetValueCurrent);

        public bool IsVelocityFunctionalityWithSettings => IsPredefinedFunctionalitySet(AnalogInputEnumerationConverter.EPredefinedFunctionality.SetValueVelocity);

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

        public long OutputCurrentLimitValue
        {
            get
            {
                return _outputCurrentLimitValue;
            }
            set
            {
                if (_outputCurrentLimitValue != value)
                {
                    _outputCurrentLimitValue = value;
                    OnPropertyChanged("OutputCurrentLimitValue");
                }
            }
        }

        public long NominalCurrentValue
        {
            get
            {
                return _nominalCurrentValue;
            }
            set
            {
                if (_nominalCurrentValue != value)
                {
                    _nominalCurrentValue = value;
                    OnPropertyChanged("NominalCurrentValue");
                }
            }
        }

        public string NominalCurrentUnit
        {
            get
            {
                return _nominalCurrentUnit;
            }
            set
            {
                if (_nominalCurrentUnit != value)
                {
                    _nominalCurrentUnit = value;
                    OnPropertyChanged("NominalCurrentUnit");
                }
            }
        }

        public ICommand ToggleSettingsVisibility
        {
            get
            {
                // Each command is created on first read and is always executable; the
                // RoutedEventArgs carry the element that was clicked.
                return _toggleSettingsVisibility ?? (_toggleSettingsVisibility = new DelegateCommand<RoutedEventArgs>((e) => OnToggleSettingsVisibility(e), (e) => true));
            }
        }

        public ICommand RowSelectionCommand
        {
            get
            {
                return _rowSelectionCommand ?? (_rowSelectionCommand = new DelegateCommand<RoutedEventArgs>((e) => OnRowSelectionCommand(e), (e) => true));
            }
        }

        public ICommand FunctionalitySelectionChanged
        {
            get
            {
                return _functionalitySelectionChanged ?? (_functionalitySelectionChanged = new DelegateCommand<RoutedEventArgs>((e) => OnFunctionalitySelectionChanged(e), (e) => true));
            }
        }

        public ICommand ResetAllFunctionalities
        {
            get
            {
                // The delegate held in ResetAllFunctionalitiesAction is captured when the command
                // is first read; assigning the action later does not reach this command, whereas
                // OnResetAllFunctionalities reads it at call time.
                return _resetAllFunctionalities ?? (_resetAllFunctionalities = new DelegateCommand<RoutedEventArgs>(ResetAllFunctionalitiesAction, (e) => true));
            }
        }

        #endregion

        #region [PrivateImplementation]

        private void UpdateControl(CommunicationStatus communicationStatus)
        {
            // Unknown, Paused and Offline disable the row; every other status enables it.
            if ((CommunicationStatus.Unknown == communicationStatus) || (CommunicationStatus.Paused == communicationStatus)
                 || (CommunicationStatus.Offline == communicationStatus))
            {
                IsEnabled = false;
            }
            else
            {
                IsEnabled = true;
            }
        }

        /// <summary>
        /// Handles the OutputCurrentLimit limit changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs" /> instance containing the event data.</param>
        private void OnOutputCurrentLimitChanged(object sender, GenericEventArgs<IParameterModel> e)
        {
            // Defaults are kept if the parameter is null or the read fails; the displayed property
            // changes only on a successful read.
            long value = 0;
            string unit = String.Empty;
            var model = e.Parameter;
            if ((model != null) && model.GetValue<long>(ref value, ref unit))
            {
                OutputCurrentLimitValue = value;
            }

            // Keeps the SetValueCurrent state converter in step with the limit it uses, without
            // rebuilding the state view model.
            if (_analogInputStateConverterModel != null)
            {
                _analogInputStateConverterModel.OutputCurrentLimit = value;
            }
        }

        /// <summary>
        /// Handles the nominal current changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs" /> instance containing the event data.</param>
        private void OnNominalCurrentChanged(object sender, GenericEventArgs<IParameterModel> e)
        {
            long value = 0;
            string unit = String.Empty;
            var model = e.Parameter;
            if ((model != null) && (model.GetValue(ref value, ref unit)))
            {
                NominalCurrentValue = value;
                NominalCurrentUnit = unit;
            }

            if (_analogInputStateConverterModel != null)
            {
                // The converter receives both the value and its unit so it can work with the
                // nominal current as read from the device.
                _analogInputStateConverterModel.NominalCurrentValue = value;
                _analogInputStateConverterModel.NominalCurrentUnit = unit;
            }
        }

        /// <summary>
        /// Handles the PropertyChanged event of the analog input functionality view model.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="args">The <see cref="System.ComponentModel.PropertyChangedEventArgs" /> instance containing the event data.</param>
        private void OnPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            // Handles this row's own PropertyChanged (subscribed in InitEvents), turning a change
            // of one property into notifications for the properties computed from it.
            switch (args.PropertyName)
            {
                case "Functionality":
                    OnFunctionalityChanged();
                    break;
                case "IsFunctionalityWithSettings":
                    OnIsFunctionalityWithSettingsChanged();
                    break;
            }
        }

        private void OnFunctionalityChanged()
        {
            OnPropertyChanged("FunctionalityValue");
            // Raising IsFunctionalityWithSettings here re-enters OnPropertyChanged and runs
            // OnIsFunctionalityWithSettingsChanged. The recursion stops there because that method
            // raises only other names.
            OnPropertyChanged("IsFunctionalityWithSettings");
            OnPropertyChanged("IsCurrentFunctionalityWithSettings");
            OnPropertyChanged("IsVelocityFunctionalityWithSettings");
        }

        private void OnIsFunctionalityWithSettingsChanged()
        {
            // Closes the settings panel when the new functionality has no settings, so a panel for
            // a functionality that is no longer selected does not stay open.
            if (!IsFunctionalityWithSettings)
            {
                IsFunctionalitySettingsVisible = false;
            }
            OnPropertyChanged("IsCurrentFunctionalityWithSettings");
            OnPropertyChanged("IsVelocityFunctionalityWithSettings");
        }

        private void OnRowSelectionCommand(RoutedEventArgs e)
        {
            FindAndSelectActualListBoxItemInVisualTree(e);
        }

        private void OnToggleSettingsVisibility(RoutedEventArgs e)
        {
            // Flips the panel, re-raises the computed flags, discards invalid entries in both
            // setpoint editors, then selects the row that holds the clicked element.
            IsFunctionalitySettingsVisible = !IsFunctionalitySettingsVisible;
            SetFunctionalitySettingsVisibility();
            ResetInvalidValues();

            FindAndSelectActualListBoxItemInVisualTree(e);
        }

        private void SetFunctionalitySettingsVisibility()
        {
            Dispatcher dispatcher = _uiDispatcher;
            // Off the UI thread the method re-queues itself asynchronously with BeginInvoke, so
            // the notifications arrive after this call has returned.
            if (dispatcher.CheckAccess())
            {
                OnPropertyChanged("IsFunctionalityWithSettings");
                OnPropertyChanged("IsCurrentFunctionalityWithSettings");
                OnPropertyChanged("IsVelocityFunctionalityWithSettings");
            }
            else
            {
                dispatcher.BeginInvoke(DispatcherPriority.Normal, new System.Action(SetFunctionalitySettingsVisibility));
            }
        }

        private void FindAndSelectActualListBoxItemInVisualTree(RoutedEventArgs e)
        {
            if (e != null)
            {
                var hitSource = e.OriginalSource as DependencyObject;
                // Walks up from the clicked element to the enclosing ListBoxItem. The walk ends
                // with nothing selected at the root, or when a parent is not a FrameworkElement,
                // because the as-cast then gives null.
                while (hitSource != null && !(hitSource is ListBoxItem))
                {
                    hitSource = VisualTreeHelper.GetParent(hitSource) as FrameworkElement;
                }
                if (hitSource != null)
                {
                    SetRowSelection(hitSource as ListBoxItem);
                }
            }
        }

        private void SetRowSelection(ListBoxItem item)
        {
            if (item != null)
            {
                // Selecting the container item lets the list box mark this row as selected even
                // when the click landed on a nested control that handled it.
                item.IsSelected = true;
            }
        }

        private void OnCommunicationStateChanged(object sender, CommunicationStatusChangedEventArgs args)
        {
            UpdateControl(args.NewStatus);
        }

        private void OnFunctionalitySelectionParameterChanged(object sender, GenericEventArgs<IParameterModel> args)
        {
            // Raised when the device-side functionality parameter changes, for example after a
            // write by another row or by SetNoFunctionality.
            if (args != null)
            {
                UpdateFunctionality(args.Parameter);
            }
        }

        private void OnFunctionalitySelectionChanged(RoutedEventArgs e)
        {
            // The command source is expected to be a Selector such as a ComboBox; any other
            // source, or an empty selection, is ignored.
            var combobox = e?.Source as Selector;
            if (combobox != null)
            {
                string newFunctionalityValue = combobox.SelectedValue as string;
                if (!String.IsNullOrEmpty(newFunctionalityValue))
                {
                    // The old text is kept so the UI can be rolled back. For example, with "A"
                    // shown and "B" picked, Functionality becomes "B" first, and if the device
                    // write fails it is set back to "A".
                    string backupFunctionalityValue = Functionality;
                    if (Functionality != newFunctionalityValue)
                    {
                        Functionality = newFunctionalityValue;
                        SetFunctionality(newFunctionalityValue, backupFunctionalityValue);
                    }
                }
            }
        }

        private void OnResetAllFunctionalities(RoutedEventArgs e)
        {
            // Reads the action at call time, so child view models given this method always reach
            // whatever action is currently assigned.
            ResetAllFunctionalitiesAction?.Invoke(e);
        }

        private void SetFunctionality(string functionality, string functionalityBackup)
        {
            // Calls the one-argument overload, which returns true only when the device value was
            // read, differed from the new text and was written.
            if (!SetFunctionality(functionality))
            {
                ResetFunctionality(functionalityBackup);
            }
        }

        /// <summary>
        /// Callback given to both setpoint sub-view models so a click inside them selects this row;
        /// off the UI thread it is queued asynchronously.
        /// </summary>
        private void OnSubControlSelected(RoutedEventArgs args)
        {
            Dispatcher dispatcher = _uiDispatcher;
            if (dispatcher.CheckAccess())
            {
                FindAndSelectActualListBoxItemInVisualTree(args);
            }
            else
            {
                dispatcher.BeginInvoke(DispatcherPriority.Normal, new System.Action(() => OnSubControlSelected(args)));
            }
        }

        /// <summary>
        /// Set from outside the row. It is passed on to the voltage and state editors through
        /// OnResetAllFunctionalities and to the ResetAllFunctionalities command.
        /// </summary>
        public Action<RoutedEventArgs> ResetAllFunctionalitiesAction { get; set; }

        private bool GetVoltageValueAddress(out ushort index, out byte subIndex)
        {
            var ret = false;
            // The object index comes from the drive's analog-input description; the sub-index is
            // derived from the row's position in the parent.
            var analogInputProperties = AxisInfo.DcsDeviceDrive;
            index = analogInputProperties.AnalogInputProperties.Index;
            subIndex = 0;
            var parent = Parent as AnalogInputsPanelViewModel;
            if (parent != null)
            {
                // Sub-index is one more than the number of rows already in the parent's list: with
                // two rows listed, this row gets sub-index 3. Convert.ToByte throws
                // OverflowException above 255. Without an AnalogInputsPanelViewModel parent the
                // method returns false and Initialize fails.
                subIndex = Convert.ToByte(parent.RowViewModelsList.Count + 1);
                ret = true;
            }
            return ret;
        }

        private void UpdateFunctionalityVisible()
        {
            if (_analogInputProxy != null)
            {
                IsFunctionalityVisible = true;
            }
            else
            {
                IsFunctionalityVisible = false;
            }
        }

        private bool GetParameterModelValue(IParameterModel model, out long value)
        {
            var ret = false;
            var unit = string.Empty;
            long modelValue = 0;
            value = 0;
            if (model != null)
            {
                // The unit is read but discarded; only the numeric value is returned.
                if (model.GetValue<long>(ref modelValue, ref unit))
                {
                    value = modelValue;
                    ret = true;
                }
            }
            return ret;
        }

        private bool GetParameterModelValue(IParameterModel model, out string value)
        {
            var ret = false;
            var unit = string.Empty;
            var modelValue = string.Empty;
            value = string.Empty;
            if (model != null)
            {
                // ValueFormat.Enum asks for the enum text of the value, which is what the
                // drop-down lists and compares against.
                if (model.GetValue(ref modelValue, ref unit, ValueFormat.Enum))
                {
                    value = modelValue;
                    ret = true;
                }
            }
            return ret;
        }

        private void UpdateSiblingFunctionalities()
        {
            var parent = Parent as AnalogInputsPanelViewModel;
            if (parent != null)
            {
                // Each other row rebuilds its drop-down list, so a functionality taken by this row
                // disappears from theirs and one it released reappears.
                foreach (var row in parent.RowViewModelsList)
                {
                    if (!row.Equals(this))
                    {
                        row.UpdateFunctionalities();
                    }
                }
            }
        }

        public void ResetInvalidValues()
        {
            // Both sub-view models exist only after Initialize in Maximized mode, hence the null
            // checks.
            _analogInputSetValueCurrentFunctionViewModel?.ResetInvalidValues();
            _analogInputSetValueVelocityFunctionViewModel?.ResetInvalidValues();
        }

        /// <summary>
        /// Applies a device-side change: reads the number and the enum text of the parameter,
        /// derives the flags from the generic enumeration, rebuilds the state view model and
        /// refreshes the sibling lists. The last steps run only when both reads succeeded.
        /// </summary>
        private void UpdateFunctionality(IParameterModel parameterModel)
        {
            var ret = true;
            var tmpFunctionality = String.Empty;
            long value;

            if (!GetParameterModelValue(parameterModel, out value))
            {
                ret = false;
            }
            else
            {
                FunctionalityValue = value;
            }

            if (ret && !GetParameterModelValue(parameterModel, out tmpFunctionality))
            {
                ret = false;
            }
            else
            {
                Functionality = tmpFunctionality;
            }

            if (ret)
            {
                // Maps the device-specific number to the generic enumeration; the boolean result
                // is ignored here and genericValue is used as returned.
                AnalogInputEnumerationConverter.ConvertToGenericFunctionalityEnumeration(FunctionalityValue,
                    out AnalogInputEnumerationConverter.EPredefinedFunctionality genericValue);

                CalculatePropertyIsNone(genericValue);
                CalculatePropertyIsFunctionalityWithSettings(genericValue);
                UpdateFunctionalityState();
                UpdateSiblingFunctionalities();
            }
        }

        private bool GetFunctionalitySelectionAddress(out ushort index, out byte subIndex)
        {
            var ret = false;
            index = 0;
            subIndex = 0;

            // Without a proxy or a selection parameter no address exists and
            // InitFunctionalityConnection leaves the parameter unconnected.
            if (_analogInputProxy?.FunctionalitySelectionParameter != null)
            {
                index = _analogInputProxy.FunctionalitySelectionParameter.Index;
                subIndex = _analogInputProxy.FunctionalitySelectionParameter.SubIndex;
                ret = true;
            }
            return ret;
        }

        private void UpdateFunctionalities()
        {
            List<string> functionalities;
            // Starts from the full enum range and removes entries taken by other rows.
            FilterUsedAnalogInputs(FunctionalityRange, out functionalities);
            Functionalities = functionalities;
        }

        private void FilterUsedAnalogInputs(List<String> functionalities, out List<string> result)
        {
            result = functionalities;

            AnalogInputsPanelViewModel parent = Parent as AnalogInputsPanelViewModel;
            if (parent != null)
            {
                foreach (AnalogInputRowViewModel row in parent.RowViewModelsList)
                {
                    // Each row's number is mapped to the generic enumeration so that rows set to
                    // None never block an entry. For example, if row 1 holds "X" and row 2 holds
                    // None, row 3's list loses only "X".
                    AnalogInputEnumerationConverter.ConvertToGenericFunctionalityEnumeration(row.FunctionalityValue,
                        out AnalogInputEnumerationConverter.EPredefinedFunctionality genericValue);

                    // This row's own choice is kept, so the drop-down can still show it as the
                    // selected item.
                    if (!row.Equals(this) && genericValue != AnalogInputEnumerationConverter.EPredefinedFunctionality.None)
                    {
                        result?.Remove(row.Functionality);
                    }
                }
            }
        }

        private void UpdateFunctionalityFromConnectedParameter()
        {
            // Used by Show to load the state after auto-update starts; the flags are recalculated
            // only when the conversion succeeds.
            if (GetFunctionalityConnectedParameterValue(out AnalogInputEnumerationConverter.EPredefinedFunctionality predefinedFunctionalityValue))
            {
                CalculatePropertyIsNone(predefinedFunctionalityValue);
                CalculatePropertyIsFunctionalityWithSettings(predefinedFunctionalityValue);
            }

            // The text is updated separately, so a failed enum read leaves the previous
            // Functionality in place.
            if (GetFunctionalityValueAsString(out string functionality))
            {
                Functionality = functionality;
            }
        }

        private void CalculatePropertyIsNone(AnalogInputEnumerationConverter.EPredefinedFunctionality functionalityValue)
        {
            IsNone = functionalityValue == AnalogInputEnumerationConverter.EPredefinedFunctionality.None;
        }

        private void CalculatePropertyIsFunctionalityWithSettings(AnalogInputEnumerationConverter.EPredefinedFunctionality functionalityValue)
        {
            // Only the two setpoint functionalities have a settings panel.
            IsFunctionalityWithSettings = ((functionalityValue == AnalogInputEnumerationConverter.EPredefinedFunctionality.SetValueCurrent)
                                           || (functionalityValue == AnalogInputEnumerationConverter.EPredefinedFunctionality.SetValueVelocity));
        }

        private bool GetFunctionalityValueAsString(out string functionality)
        {
            var ret = false;
            functionality = String.Empty;
            string unit = string.Empty;
            string value = string.Empty;

            if (_functionalityConnectedParameter != null && _functionalityConnectedParameter.GetValue(ref value, ref unit, ValueFormat.Enum))
            {
                functionality = value;
                ret = true;
            }
            return ret;
        }

        private bool SetFunctionalityConnectedParameter(string functionality)
        {
            var ret = false;

            if (_functionalityConnectedParameter != null)
            {
                // The value is written as enum text; the numeric form reaches this row later
                // through the Changed event.
                ret = _functionalityConnectedParameter.SetValue(functionality);
            }
            return ret;
        }

        private bool GetFunctionalityConnectedParameterValue(out AnalogInputEnumerationConverter.EPredefinedFunctionality predefinedFunctionalityValue)
        {
            long functionalityValue = 0;
            String unit = String.Empty;

            predefinedFunctionalityValue = AnalogInputEnumerationConverter.EPredefinedFunctionality.Unknown;

            // If the read fails, FunctionalityValue keeps its earlier value and that value is
            // converted instead.
            if (GetFunctionalityValue(ref functionalityValue, ref unit))
            {
                FunctionalityValue = functionalityValue;
            }

            // Returns whatever the converter reports, and predefinedFunctionalityValue starts as
            // Unknown in case the converter leaves it unchanged.
            return AnalogInputEnumerationConverter.ConvertToGenericFunctionalityEnumeration(FunctionalityValue, out predefinedFunctionalityValue);
        }

        private bool SetFunctionality(string newFunctionality)
        {
            var ret = false;
            if (!string.IsNullOrEmpty(newFunctionality))
            {
                if (_analogInputProxy != null)
                {
                    // The proxy's Functionality is updated before the device write and whether or
                    // not that write succeeds.
                    if (_analogInputProxy.Functionality != newFunctionality)
                    {
                        _analogInputProxy.Functionality = newFunctionality;
                    }
                }

                if (GetFunctionalityValueAsString(out string currentFunctionality))
                {
                    // The device is written only when its current text differs from the new one;
                    // an identical value, a failed read or a failed write all return false.
                    if (currentFunctionality != newFunctionality)
                    {
                        if (SetFunctionalityConnectedParameter(newFunctionality))
                        {
                            // Siblings rebuild their lists at once instead of waiting for the
                            // parameter's Changed event.
                            UpdateSiblingFunctionalities();
                            ret = true;
                        }
                    }
                }
            }
            return ret;
        }

        private void ResetFunctionality(string functionality)
        {
            Functionality = functionality;
        }

        public void SetNoFunctionality()
        {
            // Without a connected functionality parameter nothing is written. Otherwise the
            // localized "None" text is sent through the one-argument overload, and the displayed
            // value follows through the Changed event.
            if (_functionalityConnectedParameter != null)
            {
                SetFunctionality(_noFunctionality);
            }
        }

        private void InitCommunicationStatus()
        {
            // Sets IsEnabled from the status at construction; later changes come through
            // OnCommunicationStateChanged.
            UpdateControl(_statusManager.CommunicationStatus);
        }

        /// <summary>
        /// Initializes the events.
        /// </summary>
        private void InitEvents()
        {
            // Register to the events of the axis to get notified when something changes.
            _axisProxy.CommunicationStateChanged += OnCommunicationStateChanged;
            // The row listens to its own notifications; see OnPropertyChanged(object,
            // PropertyChangedEventArgs).
            PropertyChanged += OnPropertyChanged;
        }

        /// <summary>
        /// Inits the resources.
        /// </summary>
        private void InitResources()
        {
            // Loads Themes/Generic.xaml from the executing assembly with a relative URI;
            // ParameterAnalogInput reads the label format from it, so it has to be loaded before
            // Initialize builds the label.
            ResourceDictionary = new ResourceDictionary { Source = new Uri("/" + Assembly.GetExecutingAssembly().GetName().Name + ";component/Themes/Generic.xaml", UriKind.RelativeOrAbsolute) };
        }

        public override bool Initialize(object source, UiElementInitializeMode mode)
        {
            var ret = true;

            // Only Maximized mode connects device parameters and creates the setpoint sub-view
            // models; other modes go straight to the base class.
            if (mode == UiElementInitializeMode.Maximized)
            {
                ret = ConnectViewModelParameters();

                if (ret)
                {
                    // Each step runs only if the previous ones succeeded, and base.Initialize is
                    // skipped when any of them fails.
                    ret = CreateSetValueCurrentFunctionViewModel();
                }

                if (ret)
                {
                    ret = CreateSetValueVelocityFunctionViewModel();
                }
            }

            if (ret)
            {
                ret = base.Initialize(source, mode);
            }

            return ret;
        }

        private bool ConnectViewModelParameters()
        {
            // The order matters: the voltage connection also sets the row label, and the state
            // connections need the functionality selection. The chain stops at the first failure.
            var ret = InitVoltageValueConnection();

            if (ret)
            {
                ret = InitFunctionalityConnection();
            }

            if (ret)
            {
                ret = CreateFunctionalityStateConnections();
            }

            if (ret)
            {
                ret = InitNominalCurrentConnection();
            }

            if (ret)
            {
                ret = InitOutputCurrentLimitConnection();
            }
            return ret;
        }

        private bool InitVoltageValueConnection()
        {
            var ret = false;
            byte subIndex = 1;

            // subIndex is always replaced by GetVoltageValueAddress once it is called; the initial
            // 1 remains only when the connection manager is null, and then the label is not set.
            if (_connectionManager != null && GetVoltageValueAddress(out ushort addressIndex, out subIndex))
            {
                ret = _connectionManager.ConnectParameter(addressIndex, subIndex, out _voltageValueConnection);
            }

            if (ret)
            {
                // Cache mode is set on the voltage parameter before the editor is bound to it.
                _voltageValueConnection.ReadAccessMode = ReadAccessMode.Cache;
                VoltageValueViewModel.InitModel(_voltageValueConnection);
                if (_analogInputProxy != null)
                {
                    this.Label = _analogInputProxy.Label;
                }
                else
                {
                    // Without a proxy the label is built from the resource format and the
                    // sub-index, for example format "Analog input {0}" with sub-index 3 gives
                    // "Analog input 3"; a missing resource key gives an empty label.
                    this.Label = string.Format(ParameterAnalogInput, subIndex);
                }
            }
            return ret;
        }

        private bool InitFunctionalityConnection()
        {
            var ret = false;

            // When the row has no functionality the step succeeds without connecting anything, so
            // ConnectViewModelParameters continues.
            if (IsFunctionalityVisible)
            {
                if (_connectionManager != null && GetFunctionalitySelectionAddress(out ushort addressIndex, out byte subIndex))
                {
                    ret = _connectionManager.ConnectParameter(addressIndex, subIndex, out _functionalityConnectedParameter);
                }

                if (ret)
                {
                    // Reads the value once before the Changed handler is attached, so that first
                    // read does not trigger UpdateFunctionality.
                    ReadFunctionalityOnline();
                    _functionalityConnectedParameter.Changed += OnFunctionalitySelectionParameterChanged;
                }
            }
            else
            {
                ret = true;
            }
            return ret;
        }

        private void ReadFunctionalityOnline()
        {
            long tempValue = 0;
            String tempUnit = String.Empty;
            if (_functionalityConnectedParameter != null)
            {
                // One read in Online mode, then back to Cache so later reads use Cache mode. The
                // read value itself is discarded.
                _functionalityConnectedParameter.ReadAccessMode = ReadAccessMode.Online;
                _functionalityConnectedParameter.GetValue<long>(ref tempValue, ref tempUnit);
                _functionalityConnectedParameter.ReadAccessMode = ReadAccessMode.Cache;
            }
        }

        private bool CreateFunctionalityStateConnections()
        {
            var ret = false;
            if (IsFunctionalityVisible)
            {
                // Disconnects connections from an earlier Initialize before building new ones.
                ReleaseFunctionalityStateConnections();

                // A missing FuncStateItems list or connection manager returns false while the
                // functionality is visible, and Initialize then fails.
                if (_analogInputProxy?.FuncStateItems != null && _connectionManager != null)
                {
                    _functionalityStateConnections = new List<ViewConnectedParameterProxy>();
                    foreach (AnalogInputFunctionalityStateProxy funcState in _analogInputProxy.FuncStateItems)
                    {
                        IParameterModel itemParameterModel = funcState.StateParameter;
                        ViewConnectedParameterProxy stateConnection = null;
                        if (itemParameterModel != null)
                        {
                            if (_connectionManager.ConnectParameter(itemParameterModel.Index, itemParameterModel.SubIndex,
                                out ViewConnectedParameterProxy parameterProxy))
                            {
                                parameterProxy.ReadAccessMode = ReadAccessMode.Cache;
                                parameterProxy.StartAutoUpdate(ViewConnectedParameterPriority.Low);
                                stateConnection = parameterProxy;
                                // The method succeeds as soon as one state parameter connects;
                                // items that fail to connect still get a null entry.
                                ret = true;
                            }
                        }
                        // One entry per item, null when not connected, so positions stay aligned.
                        _functionalityStateConnections.Add(stateConnection);
                    }
                }
            }
            else
            {
                ret = true;
            }
            return ret;
        }

        private void UpdateFunctionalityStateViewModel()
        {
            ParameterReadOnlyEditViewModel viewModel = CreateFunctionalStateViewModel();
            // When no connection matches the current functionality, the existing state view model
            // is kept.
            if (viewModel != null)
            {
                StateViewModel = viewModel;
            }
        }

        private bool GetFunctionalityValue(ref long value, ref String unit)
        {
            var ret = false;
            if (_functionalityConnectedParameter != null)
            {
                ret = _functionalityConnectedParameter.GetValue(ref value, ref unit);
            }
            return ret;
        }

        /// <summary>
        /// Pairs FuncStateItems with _functionalityStateConnections by position. This depends on
        /// CreateFunctionalityStateConnections having made one entry per item, in the same
        /// order. An item that could not be connected has a null entry and yields no parameter.
        /// </summary>
        private bool GetSelectedFunctionalityParameter(out ViewConnectedParameterProxy functionalityParameter)
        {
            var ret = false;

            int index = 0;
            functionalityParameter = null;
            if (_functionalityStateConnections != null)
            {
                if (_analogInputProxy?.FuncStateItems != null)
                {
                    foreach (AnalogInputFunctionalityStateProxy analogInputFunctionalityStateModel in _analogInputProxy.FuncStateItems)
                    {
                        // For example, with SelectionValue entries 4, 7 and 9 and
                        // FunctionalityValue 7, index is 1 and the second connection is chosen; no
                        // match leaves the result false.
                        if (analogInputFunctionalityStateModel.SelectionValue == FunctionalityValue)
                        {
                            functionalityParameter = _functionalityStateConnections[index];
                            ret = functionalityParameter != null;
                            break;
                        }
                        index++;
                    }
                }
            }
            return ret;
        }

        private ParameterReadOnlyEditViewModel CreateFunctionalStateViewModel()
        {
            ParameterReadOnlyEditViewModel viewModel = null;

            if (GetSelectedFunctionalityParameter(out ViewConnectedParameterProxy functionalityParameter))
            {
                viewModel = CreateFunctionalityStateParameterViewModel(functionalityParameter);
                if (viewModel != null)
                {
                    viewModel.InitModelData();
                }
            }
            return viewModel;
        }

        private bool InitOutputCurrentLimitConnection()
        {
            var ret = false;
            // This limit, and the nominal current below, are connected through the axis proxy's
            // own connection manager rather than the one given to the constructor.
            var parameterViewConnectionManager = _axisProxy?.ConnectionManager;
            if (parameterViewConnectionManager != null)
            {
                var axisConfiguration = AxisInfo.DcsDeviceDrive;
                ret = parameterViewConnectionManager.ConnectParameter(axisConfiguration.OutputCurrentLimit.Index,
                    axisConfiguration.OutputCurrentLimit.SubIndex, out _outputCurrentLimitValueConnection);
            }
            return ret;
        }

        private void ReleaseOutputCurrentLimitConnection()
        {
            var connectionManager = _axisProxy?.ConnectionManager;
            // Disconnects only when a connection exists; the field keeps its reference afterwards.
            if (_outputCurrentLimitValueConnection != null)
            {
                connectionManager?.DisconnectParameter(_outputCurrentLimitValueConnection);
            }
        }

        private bool InitNominalCurrentConnection()
        {
            var ret = false;
            var parameterViewConnectionManager = _axisProxy?.ConnectionManager;
            if (parameterViewConnectionManager != null)
            {
                var axisConfiguration = AxisInfo.DcsDeviceDrive;
                ret = parameterViewConnectionManager.ConnectParameter(axisConfiguration.NominalCurrent.Index,
                    axisConfiguration.NominalCurrent.SubIndex, out _nominalCurrentValueConnection);
            }
            return ret;
        }

        private void ReleaseNominalCurrentConnection()
        {
            var connectionManager = _axisProxy?.ConnectionManager;
            if (_nominalCurrentValueConnection != null)
            {
                connectionManager?.DisconnectParameter(_nominalCurrentValueConnection);
            }
        }

        private bool StartUpdateOutputCurrentLimit()
        {
            var ret = false;
            if (_outputCurrentLimitValueConnection != null)
            {
                // The Changed handler is attached only after auto-update has started, so a failed
                // start leaves no handler attached.
                if (_outputCurrentLimitValueConnection.StartAutoUpdate(ViewConnectedParameterPriority.Low))
                {
                    _outputCurrentLimitValueConnection.Changed += OnOutputCurrentLimitChanged;
                    ret = true;
                }
            }
            return ret;
        }

        private bool StartUpdateNominalCurrent()
        {
            var ret = false;
            if (_nominalCurrentValueConnection != null)
            {
                if (_nominalCurrentValueConnection.StartAutoUpdate(ViewConnectedParameterPriority.Low))
                {
                    _nominalCurrentValueConnection.Changed += OnNominalCurrentChanged;
                    ret = true;
                }
            }
            return ret;
        }

        private bool StopUpdateOutputCurrentLimit()
        {
            var ret = false;
            if (_outputCurrentLimitValueConnection != null)
            {
                // The handler is detached before auto-update stops, so no late change reaches the
                // row.
                _outputCurrentLimitValueConnection.Changed -= OnOutputCurrentLimitChanged;
                ret = _outputCurrentLimitValueConnection.StopAutoUpdate();
            }
            return ret;
        }

        private bool StopUpdateNominalCurrent()
        {
            var ret = false;
            if (_nominalCurrentValueConnection != null)
            {
                _nominalCurrentValueConnection.Changed -= OnNominalCurrentChanged;
                ret = _nominalCurrentValueConnection.StopAutoUpdate();
            }
            return ret;
        }

        private ParameterReadOnlyEditViewModel CreateFunctionalityStateParameterViewModel(ViewConnectedParameterProxy connectedParameterProxy)
        {
            var viewModel = new ParameterReadOnlyEditViewModel
            {
                ShowLabel = false,
                IsSpinnerVisible = false,
                DecimalPlaces = 0,
                ResetAllFunctionalitiesAction = OnResetAllFunctionalities
            };

            // A null proxy yields an editor with no model bound.
            if (connectedParameterProxy != null)
            {
                AnalogInputEnumerationConverter.ConvertToGenericFunctionalityEnumeration(FunctionalityValue, out AnalogInputEnumerationConverter.EPredefinedFunctionality predefinedFunctionality);
                // For SetValueCurrent the raw state is shown through a converter seeded with the
                // current limit and nominal current; every other functionality shows the raw
                // parameter.
                if (predefinedFunctionality == AnalogInputEnumerationConverter.EPredefinedFunctionality.SetValueCurrent)
                {
                    _analogInputStateConverterModel = new AnalogInputStateConverterModel
                    {
                        SourceParameterModel = connectedParameterProxy,
                        OutputCurrentLimit = OutputCurrentLimitValue,
                        NominalCurrentValue = NominalCurrentValue,
                        NominalCurrentUnit = NominalCurrentUnit
                    };
                    viewModel.InitModel(_analogInputStateConverterModel);
                }
                else
                {
                    viewModel.InitModel(connectedParameterProxy);
                }
            }
            return viewModel;
        }

        private void ReleaseFunctionalityStateConnections()
        {
            if (_functionalityStateConnections != null && _connectionManager != null)
            {
                foreach (ViewConnectedParameterProxy connectedParameterProxy in _functionalityStateConnections)
                {
                    // Placeholders for items that failed to connect are skipped.
                    if (connectedParameterProxy == null)
                    {
                        continue;
                    }

                    // Reads the field rather than StateViewModel so that releasing does not lazily
                    // create a new state view model.
                    if (_stateViewModel?.Model != null)
                    {
                        _stateViewModel.ReleaseModel(connectedParameterProxy);
                    }

                    connectedParameterProxy.StopAutoUpdate();
                    _connectionManager.DisconnectParameter(connectedParameterProxy);
                }
                // The list is emptied but kept, so the next CreateFunctionalityStateConnections
                // starts from a clean state.
                _functionalityStateConnections.Clear();
            }
        }

        public override bool Release(object source, UiElementInitializeMode mode)
        {
            // Mirrors Initialize: only Maximized mode had connected parameters, so only it
            // disconnects them.
            if (UiElementInitializeMode.Maximized == mode)
            {
                DisconnectViewModelParameters();
            }

            return base.Release(source, mode);
        }

        private void DisconnectViewModelParameters()
        {
            // All five releases are guarded by the constructor's connection manager, including the
            // two that disconnect through the axis proxy's manager.
            if (_connectionManager != null)
            {
                ReleaseVoltageValueConnection();
                ReleaseFunctionalityConnection();
                ReleaseFunctionalityStateConnections();
                ReleaseNominalCurrentConnection();
                ReleaseOutputCurrentLimitConnection();
            }
        }

        private void ReleaseVoltageValueConnection()
        {
            if (_connectionManager != null)
            {
                _connectionManager.DisconnectParameter(_voltageValueConnection);
                _voltageValueConnection = null;
            }
        }

        private void ReleaseFunctionalityConnection()
        {
            if (_connectionManager != null && _functionalityConnectedParameter != null)
            {
                _connectionManager.DisconnectParameter(_functionalityConnectedParameter);
                _functionalityConnectedParameter = null;
            }
        }

        public override bool Show()
        {
            // Each step runs only if the base Show and the previous steps succeeded, so a missing
            // connection stops the rest of the start-up.
            var ret = base.Show();

            if (ret)
            {
                ret = AutoUpdateFunctionality(start: true);
            }

            if (ret)
            {
                ret = AutoUpdateVoltageValue(start: true);
            }

            if (ret)
            {
                ret = StartUpdateNominalCurrent();
            }

            if (ret)
            {
                ret = StartUpdateOutputCurrentLimit();
            }

            if (ret)
            {
                ShowAnalogInputFunctionalityViewModels(show: true);
            }

            if (ret)
            {
                // After auto-updates start, the current values are loaded once so the row shows
                // them without waiting for the first change event.
                UpdateFunctionalityVisible();
                UpdateFunctionalities();
                UpdateFunctionalityFromConnectedParameter();
                UpdateVoltageValue();
                UpdateOutputCurrentLimit();
                UpdateNominalCurrent();
                // Runs last so the state view model is built from the FunctionalityValue read just
                // before.
                UpdateFunctionalityState();
            }
            return ret;
        }

        private void UpdateNominalCurrent()
        {
            if (GetNominalCurrent(out long nominalCurrentValue, out String unit))
            {
                NominalCurrentValue = nominalCurrentValue;
                NominalCurrentUnit = unit;
            }
        }

        private void UpdateOutputCurrentLimit()
        {
            if (GetOutputCurrentLimit(out long outputCurrentLimitValue))
            {
                OutputCurrentLimitValue = outputCurrentLimitValue;
            }
        }

        private void UpdateVoltageValue()
        {
            VoltageValueViewModel.InitModelData();
        }

        /// <summary>
        /// Public entry point for rebuilding the drop-down list, for example when the parent's rows
        /// change.
        /// </summary>
        public void Refresh()
        {
            UpdateFunctionalities();
        }

        public override bool Hide()
        {
            // Stops updates in the same order Show started them; a failure skips the remaining
            // stops.
            var ret = base.Hide();

            if (ret)
            {
                ret = AutoUpdateFunctionality(start: false);
            }

            if (ret)
            {
                ret = AutoUpdateVoltageValue(start: false);
            }

            if (ret)
            {
                ret = StopUpdateNominalCurrent();
            }

            if (ret)
            {
                ret = StopUpdateOutputCurrentLimit();
            }

            // The setpoint sub-view models are hidden even if an earlier stop failed.
            ShowAnalogInputFunctionalityViewModels(show: false);
            return ret;
        }

        private void ShowAnalogInputFunctionalityViewModels(bool show)
        {
            if (show)
            {
                _analogInputSetValueCurrentFunctionViewModel?.Show();
                _analogInputSetValueVelocityFunctionViewModel?.Show();
            }
            else
            {
                _analogInputSetValueCurrentFunctionViewModel?.Hide();
                _analogInputSetValueVelocityFunctionViewModel?.Hide();
            }
        }

        private bool AutoUpdateFunctionality(bool start)
        {
            var ret = false;
            // With no functionality the step succeeds; with a visible functionality but no
            // connected parameter it fails, which stops Show or Hide.
            if (IsFunctionalityVisible)
            {
                if (_functionalityConnectedParameter != null)
                {
                    if (start)
                    {
                        ret = _functionalityConnectedParameter.StartAutoUpdate(ViewConnectedParameterPriority.Low);
                    }
                    else
                    {
                        ret = _functionalityConnectedParameter.StopAutoUpdate();
                    }
                }
            }
            else
            {
                ret = true;
            }
            return ret;
        }

        private bool AutoUpdateVoltageValue(bool start)
        {
            var ret = false;
            if (_voltageValueConnection != null)
            {
                if (start)
                {
                    ret = _voltageValueConnection.StartAutoUpdate(ViewConnectedParameterPriority.Low);
                }
                else
                {
                    ret = _voltageValueConnection.StopAutoUpdate();
                }
            }
            return ret;
        }

        private void UpdateFunctionalityState()
        {
            Dispatcher dispatcher = _uiDispatcher;
            if (IsFunctionalityVisible)
            {
                if (dispatcher.CheckAccess())
                {
                    UpdateFunctionalityStateViewModel();
                }
                else
                {
                    // Uses the synchronous Invoke, so the state view model has been replaced when
                    // this call returns.
                    dispatcher.Invoke(DispatcherPriority.Normal, new System.Action(UpdateFunctionalityState));
                }
            }
        }

        private bool CreateSetValueCurrentFunctionViewModel()
        {
            var ret = false;
            Dispatcher dispatcher = _uiDispatcher;
            if (dispatcher.CheckAccess())
            {
                if (_axisProxy != null)
                {
                    // The sub-view model receives this row's selection callback and this row as
                    // parent.
                    _analogInputSetValueCurrentFunctionViewModel = new AnalogInputSetpointFunctionViewModel(_axisProxy, null, AnalogInputSetpointFunctionViewModel.ESetValueFunctionality.Current)
                    {
                        SubControlSelected = OnSubControlSelected
                    };
                    _analogInputSetValueCurrentFunctionViewModel.InitParent(this, false);
                    ret = true;
                }
            }
            else
            {
                // Off the UI thread the creation is run synchronously on the dispatcher, so the
                // field is set when Invoke returns.
                dispatcher.Invoke(DispatcherPriority.Normal,
                    new System.Action(
                        () =>
                        {
                            CreateSetValueCurrentFunctionViewModel();
                        }));
            }
            return ret;
        }

        private bool CreateSetValueVelocityFunctionViewModel()
        {
            var ret = false;
            Dispatcher dispatcher = _uiDispatcher;
            if (dispatcher.CheckAccess())
            {
                if (_axisProxy != null)
                {
                    _analogInputSetValueVelocityFunctionViewModel = new AnalogInputSetpointFunctionViewModel(_axisProxy, null, AnalogInputSetpointFunctionViewModel.ESetValueFunctionality.Velocity)
                    {
                        SubControlSelected = OnSubControlSelected
                    };
                    _analogInputSetValueVelocityFunctionViewModel.InitParent(this, false);
                    ret = true;
                }
            }
            else
            {
                dispatcher.Invoke(DispatcherPriority.Normal,
                    new System.Action(
                        () =>
                        {
                            CreateSetValueVelocityFunctionViewModel();
                        }));
            }
            return ret;
        }

        private bool GetOutputCurrentLimit(out long outputCurrentLimitValue)
        {
            var ret = false;
            string unit = string.Empty;
            outputCurrentLimitValue = 0;
            // The unit is read but not returned; a failed read leaves the output value 0 and
            // returns false.
            if (_outputCurrentLimitValueConnection != null && _outputCurrentLimitValueConnection.GetValue(ref outputCurrentLimitValue, ref unit))
            {
                ret = true;
            }
            return ret;
        }

        private bool GetNominalCurrent(out long nominalCurrentValue, out String unit)
        {
            var ret = false;
            nominalCurrentValue = 0;
            unit = string.Empty;
            if (_nominalCurrentValueConnection != null && _nominalCurrentValueConnection.GetValue(ref nominalCurrentValue, ref unit))
            {
                ret = true;
            }
            return ret;
        }

        private bool IsPredefinedFunctionalitySet(AnalogInputEnumerationConverter.EPredefinedFunctionality predefinedFunctionality)
        {
            // Converts on each call, so the result always follows the current FunctionalityValue.
            AnalogInputEnumerationConverter.ConvertToGenericFunctionalityEnumeration(FunctionalityValue, out AnalogInputEnumerationConverter.EPredefinedFunctionality genericValue);
            return genericValue == predefinedFunctionality;
        }

        #endregion

        #region Translation

        private string ParameterAnalogInput
        {
            get
            {
                var ret = string.Empty;
                // The translated format is read from the dictionary loaded in InitResources; a
                // missing key yields an empty string.
                if (ResourceDictionary.Contains(ResourceKeys.ParameterAnalogInputXKey))
                {
                    ret = (string)ResourceDictionary[ResourceKeys.ParameterAnalogInputXKey];
                }
                return ret;
            }
        }

        #endregion

    }
}
