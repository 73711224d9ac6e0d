/*
 * Edits a two-point analog input setpoint mapping, two voltage and output pairs, for either
 * velocity or current, depending on the functionality chosen at construction. The constructor
 * loads local resources, picks the output label and resolves the four CANopen objects for that
 * mode. In Maximized mode, Initialize binds each of four lazily created ParameterEditViewModels to
 * either a live connected parameter from the axis or a parameter entry found by search. Show loads
 * values, starts low-priority auto-updates, applies read-only state from the CiA 402 status and
 * subscribes to status changes. Hide stops updates and unsubscribes, and Release disconnects the
 * live proxies.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Reflection;

using CommonNetLib.CommunicationModel.Definitions;
using CommonNetLib.ManagedProxy;
using CommonNetLib.ManagedProxy.Axis;
using CommonNetLib.ManagedProxy.Axis.Interfaces;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.ParameterDictionary;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager.Classes;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager.Definitions;
using CommonNetLib.ManagedProxy.StatusManager;
using CommonNetLib.ManagedProxy.StatusManager.Events;
using CommonNetLib.ManagedProxy.StatusManager.Definitions;
using CommonNetLib.Common;
using CommonNetLib.Themes;
using CommonNetLib.Controls.Parameters;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Events;
using CommonNetLib.MvvmFramework.Commands;

namespace CommonNetLib.DashboardFramework.Controls.AnalogInput
{
    public class AnalogInputSetpointFunctionViewModel : UiElementViewModel
    {
        #region Constructor

        /// <summary>
        /// ConfigureObjects reads AxisInfo through _axisProxy, so construction needs a non-null
        /// axis proxy even though later methods null-check it. The parameter dictionary may be
        /// null, and that choice decides later whether values are live-connected or only looked up.
        /// </summary>
        public AnalogInputSetpointFunctionViewModel(AxisProxy axisProxy,
                                                    ParameterDictionaryProxy parameterDictionary,
                                                    ESetValueFunctionality setValueFunctionality)
            : base("AnalogInputSetpointFunctionViewModel")
        {
            _axisProxy = axisProxy;
            _parameterDictionary = parameterDictionary;

            // Must be assigned before InitLabels and ConfigureObjects, because both switch on it
            // to choose the label and the object set.
            SetValueFunctionality = setValueFunctionality;
            
            InitResources();
            InitLabels();
            // If the functionality matches neither enum case, the four object fields stay null,
            // and the Init*Value methods would then dereference them.
            ConfigureObjects();
        }

        #endregion

        #region Events

        /// <summary>
        /// Raised through SelectCommand with the routed event args of the sub control. When no
        /// handler is attached, the selection is silently ignored.
        /// </summary>
        public Action<RoutedEventArgs> SubControlSelected { get; set; }

        #endregion

        #region Properties

        /// <summary>
        /// Fixed for the lifetime of the instance; the private setter is only used by the
        /// constructor.
        /// </summary>
        public ESetValueFunctionality SetValueFunctionality { get; private set; }

        #endregion

        #region Private properties

        private ParameterDictionaryProxy ParameterDictionary
        {
            get { return _parameterDictionary; }
        }
        private IAxisInfo AxisInfo
        {
            get { return _axisProxy.AxisInfo; }
        }

        /// <summary>
        /// Lazily resolved on first read from the local theme dictionary loaded by InitResources,
        /// falling back to "Voltage" when the key is absent. Setting null clears the cache so the
        /// next read resolves it again. Change notification is raised only when the value actually
        /// differs.
        /// </summary>
        public string LabelVoltage
        {
            get
            {
                if (_labelVoltage == null)
                {
                    if (_resourceDictionary != null &&
                        _resourceDictionary.Contains(ResourceKeys.LabelVoltage))
                    {
                        _labelVoltage = (string)_resourceDictionary[ResourceKeys.LabelVoltage];
                    }
                    else
                    {
                        _labelVoltage = "Voltage";
                    }
                }

                return _labelVoltage;
            }
            set
            {
                if (_labelVoltage != value)
                {
                    _labelVoltage = value;
                    OnPropertyChanged("LabelVoltage");
                }
            }
        }

        /// <summary>
        /// Filled by InitLabels through the field during construction, so no change notification
        /// fires then. The setter notifies on every assignment, even an unchanged one.
        /// </summary>
        public string LabelOutput
        {
            get { return _labelOutput; }
            set { _labelOutput = value; OnPropertyChanged("LabelOutput"); }
        }

        /// <summary>
        /// Created on first access with the label hidden, the spinner shown and editing enabled;
        /// UpdateControlsState later toggles IsReadOnly. InitParent links the edit to this view
        /// model. Because the getter always creates an instance, every caller here sees a non-null
        /// edit.
        /// </summary>
        public ParameterEditViewModel FirstVoltageValueViewModel
        {
            get 
            {
                if (_firstVoltageValueViewModel == null)
                {
                    _firstVoltageValueViewModel = new ParameterEditViewModel()
                    {
                        ShowLabel = false,
                        IsSpinnerVisible = true,
                        IsReadOnly = false,
                    };

                    _firstVoltageValueViewModel.InitParent(this, false);
                }

                return _firstVoltageValueViewModel; 
            }
        }
        /// <summary>
        /// Same lazy pattern, bound to the first output object, which is a velocity or current
        /// value depending on SetValueFunctionality.
        /// </summary>
        public ParameterEditViewModel FirstOutputValueViewModel
        {
            get
            {
                if (_firstOutputValueViewModel == null)
                {
                    _firstOutputValueViewModel = new ParameterEditViewModel()
                    {
                        ShowLabel = false,
                        IsSpinnerVisible = true,
                        IsReadOnly = false,
                    };

                    _firstOutputValueViewModel.InitParent(this, false);
                }

                return _firstOutputValueViewModel;
            }
        }
        /// <summary>
        /// Same lazy pattern, bound to the voltage of the second mapping point.
        /// </summary>
        public ParameterEditViewModel SecondVoltageValueViewModel
        {
            get
            {
                if (_secondVoltageValueViewModel == null)
                {
                    _secondVoltageValueViewModel = new ParameterEditViewModel()
                    {
                        ShowLabel = false,
                        IsSpinnerVisible = true,
                        IsReadOnly = false,
                    };

                    _secondVoltageValueViewModel.InitParent(this, false);
                }

                return _secondVoltageValueViewModel;
            }
        }
        /// <summary>
        /// Same lazy pattern, bound to the output value of the second mapping point.
        /// </summary>
        public ParameterEditViewModel SecondOutputValueViewModel
        {
            get
            {
                if (_secondOutputValueViewModel == null)
                {
                    _secondOutputValueViewModel = new ParameterEditViewModel()
                    {
                        ShowLabel = false,
                        IsSpinnerVisible = true,
                        IsReadOnly = false,
                    };

                    _secondOutputValueViewModel.InitParent(this, false);
                }

                return _secondOutputValueViewModel;
            }
        }

        /// <summary>
        /// Created once and cached. CanExecute is always true, and execution forwards the args to
        /// SubControlSelected.
        /// </summary>
        public ICommand SelectCommand
        {
            get
            {
                return _selectCommand ??
                       (_selectCommand = new DelegateCommand<RoutedEventArgs>(OnSubControlSelected, e => true));
            }
        }

        #endregion

        #region Event Handling

        /// <summary>
        /// Subscribed only between Show and Hide, so read-only state follows drive state changes
        /// only while visible.
        /// </summary>
        private void OnCia402StateChanged(object sender, Cia402StatusChangedEventArgs e)
        {
            UpdateControlsState(e.NewStatus);
        }

        private void OnSubControlSelected(RoutedEventArgs args)
        {
            if (SubControlSelected != null)
            {
                SubControlSelected.Invoke(args);
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Reads from the shared application resource dictionary, not from the local
        /// _resourceDictionary used for the voltage label.
        /// </summary>
        private void InitLabels()
        {
            switch (SetValueFunctionality)
            {
                case ESetValueFunctionality.Velocity:
                    _labelOutput = (string)ResourceDictionaries.ResourceDictionary[ResourceKeys.LabelVelocity];
                    break;

                case ESetValueFunctionality.Current:
                    _labelOutput = (string)ResourceDictionaries.ResourceDictionary[ResourceKeys.LabelCurrent];
                    break;
            }
        }

        /// <summary>
        /// Chooses which four drive objects the edits bind to. For example, Velocity selects the
        /// AnalogVelocitySetValue first/second voltage and velocity objects, whose Index and
        /// SubIndex are later passed to ConnectParameter or SearchParameter.
        /// </summary>
        private void ConfigureObjects()
        {
            switch (SetValueFunctionality)
            {
                case ESetValueFunctionality.Velocity:
                    _setValueFirstVoltageObject = AxisInfo.DcsDeviceDrive.AnalogVelocitySetValueFirstVoltage;
                    _setValueFirstOutputObject = AxisInfo.DcsDeviceDrive.AnalogVelocitySetValueFirstVelocity;
                    _setValueSecondVoltageObject = AxisInfo.DcsDeviceDrive.AnalogVelocitySetValueSecondVoltage;
                    _setValueSecondOutputObject = AxisInfo.DcsDeviceDrive.AnalogVelocitySetValueSecondVelocity;
                    break;

                case ESetValueFunctionality.Current:
                    _setValueFirstVoltageObject = AxisInfo.DcsDeviceDrive.AnalogCurrentSetValueFirstVoltage;
                    _setValueFirstOutputObject = AxisInfo.DcsDeviceDrive.AnalogCurrentSetValueFirstCurrent;
                    _setValueSecondVoltageObject = AxisInfo.DcsDeviceDrive.AnalogCurrentSetValueSecondVoltage;
                    _setValueSecondOutputObject = AxisInfo.DcsDeviceDrive.AnalogCurrentSetValueSecondCurrent;
                    break;
            }
        }

        /// <summary>
        /// Builds a relative URI of the form "/&lt;executing assembly
        /// name&gt;;component/Themes/Generic.xaml". Setting Source loads that dictionary so
        /// LabelVoltage can look up its key.
        /// </summary>
        private void InitResources()
        {
            _resourceDictionary = new ResourceDictionary()
            {
                Source = new Uri("/" + Assembly.GetExecutingAssembly().GetName().Name + ";component/" + "Themes/Generic.xaml", UriKind.RelativeOrAbsolute)
            };
        }

        /// <summary>
        /// The non-short-circuiting &amp;= means all four bindings are attempted even after a
        /// failure. The result is true only if every one succeeded, for example true, false, true,
        /// true gives false.
        /// </summary>
        public bool InitializeConnections()
        {
            bool success = true;

            success &= InitFirstVoltageValue();
            success &= InitFirstOutputValue();
            success &= InitSecondVoltageValue();
            success &= InitSecondOutputValue();

            return success;
        }

        /// <summary>
        /// Connections are made only in Maximized mode, and other modes go straight to the base. In
        /// Maximized mode a failed connection skips base.Initialize and returns false.
        /// </summary>
        public override bool Initialize(object source, UiElementInitializeMode mode)
        {
            bool success = true;

            if (mode == UiElementInitializeMode.Maximized)
            {
                success = InitializeConnections();
            }

            if (success)
            {
                success = base.Initialize(source, mode);
            }

            return success;
        }

        /// <summary>
        /// Loads the current model data into each edit before starting auto-updates on the
        /// live-connected proxies.
        /// </summary>
        private void InitValueSet()
        {
            InitModelData();
            StartFirstVoltageValueUpdate();
            StartFirstOutputValueUpdate();
            StartSecondVoltageValueUpdate();
            StartSecondOutputValueUpdate();
        }

        private bool InitFirstVoltageValue()
        {
            bool success = false;

            // Any previous connection is released first, so re-initializing does not leave an
            // extra connection to the same parameter.
            ReleaseFirstVoltageValue();
            // A live connection is used only when an axis exists and no parameter dictionary was
            // given. Otherwise the value is bound to a looked-up parameter entry, and
            // _firstVoltageValueProxy stays null, so Start/Stop/Release skip it.
            if (_axisProxy != null && ParameterDictionary == null)
            {
                if (_axisProxy.ConnectParameter(_setValueFirstVoltageObject.Index, _setValueFirstVoltageObject.SubIndex, out _firstVoltageValueProxy))
                {
                    FirstVoltageValueViewModel.InitModel(_firstVoltageValueProxy);
                    
                    success = true;
                }
            }
            else
            {
                // Reached when the axis is null or a dictionary is present. With neither,
                // SearchParameter returns false and the edit stays unbound.
                ParameterEntryProxy parameterEntry;
                if (SearchParameter(_setValueFirstVoltageObject.Index, _setValueFirstVoltageObject.SubIndex, out parameterEntry))
                {
                    FirstVoltageValueViewModel.InitModel(parameterEntry);

                    success = true;
                }
            }

            return success;
        }
        /// <summary>
        /// Same connect-or-search binding as InitFirstVoltageValue, for the first output object.
        /// </summary>
        private bool InitFirstOutputValue()
        {
            bool success = false;

            ReleaseFirstOutputValue();
            if (_axisProxy != null && ParameterDictionary == null)
            {
                if (_axisProxy.ConnectParameter(_setValueFirstOutputObject.Index, _setValueFirstOutputObject.SubIndex, out _firstOutputValueProxy))
                {
                    FirstOutputValueViewModel.InitModel(_firstOutputValueProxy);

                    success = true;
                }
            }
            else
            {
                ParameterEntryProxy parameterEntry;
                if (SearchParameter(_setValueFirstOutputObject.Index, _setValueFirstOutputObject.SubIndex, out parameterEntry))
                {
                    FirstOutputValueViewModel.InitModel(parameterEntry);

                    success = true;
                }
            }

            return success;
        }
        /// <summary>
        /// Same connect-or-search binding, for the second voltage object.
        /// </summary>
        private bool InitSecondVoltageValue()
        {
            bool success = false;

            ReleaseSecondVoltageValue();
            if (_axisProxy != null && ParameterDictionary == null)
            {
                if (_axisProxy.ConnectParameter(_setValueSecondVoltageObject.Index, _setValueSecondVoltageObject.SubIndex, out _secondVoltageValueProxy))
                {
                    SecondVoltageValueViewModel.InitModel(_secondVoltageValueProxy);

                    success = true;
                }
            }
            else
            {
                ParameterEntryProxy parameterEntry;
                if (SearchParameter(_setValueSecondVoltageObject.Index, _setValueSecondVoltageObject.SubIndex, out parameterEntry))
                {
                    SecondVoltageValueViewModel.InitModel(parameterEntry);

                    success = true;
                }
            }

            return success;
        }
        /// <summary>
        /// Same connect-or-search binding, for the second output object.
        /// </summary>
        private bool InitSecondOutputValue()
        {
            bool success = false;

            ReleaseSecondOutputValue();
            if (_axisProxy != null && ParameterDictionary == null)
            {
                if (_axisProxy.ConnectParameter(_setValueSecondOutputObject.Index, _setValueSecondOutputObject.SubIndex, out _secondOutputValueProxy))
                {
                    SecondOutputValueViewModel.InitModel(_secondOutputValueProxy);

                    success = true;
                }
            }
            else
            {
                ParameterEntryProxy parameterEntry;
                if (SearchParameter(_setValueSecondOutputObject.Index, _setValueSecondOutputObject.SubIndex, out parameterEntry))
                {
                    SecondOutputValueViewModel.InitModel(parameterEntry);

                    success = true;
                }
            }

            return success;
        }

        /// <summary>
        /// Prefers the axis only when there is no dictionary; otherwise it uses the dictionary, and
        /// with neither the output is null. The Init*Value callers take this path only when the
        /// first condition is false, so from them the lookup goes to the dictionary or fails.
        /// Success means a non-null entry was found.
        /// </summary>
        private bool SearchParameter(UInt16 index, byte subIndex, out ParameterEntryProxy parameterEntry)
        {
            bool success = false;
            
            if (_axisProxy != null && ParameterDictionary == null)
            {
                parameterEntry = _axisProxy.SearchParameter(index, subIndex);
                if (parameterEntry != null)
                {
                    success = true;
                }
            }
            else if (ParameterDictionary != null)
            {
                parameterEntry = ParameterDictionary.SearchParameter(index, subIndex);
                if (parameterEntry != null)
                {
                    success = true;
                }
            }
            else
            {
                parameterEntry = null;
            }

            return success;
        }

        /// <summary>
        /// Disconnects the parameters in every mode and ignores the disconnect result; only the
        /// base result is returned.
        /// </summary>
        public override bool Release(object source, UiElementInitializeMode mode)
        {
            Release();

            return base.Release(source, mode);
        }

        /// <summary>
        /// Attempts all four releases even if one fails. It returns true only if each proxy was
        /// absent or disconnected successfully.
        /// </summary>
        public bool Release()
        {
            bool success = true;

            success &= ReleaseFirstVoltageValue();
            success &= ReleaseFirstOutputValue();
            success &= ReleaseSecondVoltageValue();
            success &= ReleaseSecondOutputValue();

            return success;
        }

        /// <summary>
        /// No proxy counts as success. If the axis is null or DisconnectParameter does not return
        /// true, the field is kept and false is returned, so a later call can retry. The ?.
        /// together with == true treats a null axis as a failure.
        /// </summary>
        private bool ReleaseFirstVoltageValue()
        {
            bool success = false;

            if (_firstVoltageValueProxy != null)
            {
                if (_axisProxy?.DisconnectParameter(_firstVoltageValueProxy) == true)
                {
                    _firstVoltageValueProxy = null;

                    success = true;
                }
            }
            else
            {
                success = true;
            }

            return success;
        }
        /// <summary>
        /// Same release rule, for the first output proxy.
        /// </summary>
        private bool ReleaseFirstOutputValue()
        {
            bool success = false;

            if (_firstOutputValueProxy != null)
            {
                if (_axisProxy?.DisconnectParameter(_firstOutputValueProxy) == true)
                {
                    _firstOutputValueProxy = null;

                    success = true;
                }
            }
            else
            {
                success = true;
            }

            return success;
        }
        /// <summary>
        /// Same release rule, for the second voltage proxy.
        /// </summary>
        private bool ReleaseSecondVoltageValue()
        {
            bool success = false;

            if (_secondVoltageValueProxy != null)
            {
                if (_axisProxy?.DisconnectParameter(_secondVoltageValueProxy) == true)
                {
                    _secondVoltageValueProxy = null;

                    success = true;
                }
            }
            else
            {
                success = true;
            }

            return success;
        }
        /// <summary>
        /// Same release rule, for the second output proxy.
        /// </summary>
        private bool ReleaseSecondOutputValue()
        {
            bool success = false;

            if (_secondOutputValueProxy != null)
            {
                if (_axisProxy?.DisconnectParameter(_secondOutputValueProxy) == true)
                {
                    _secondOutputValueProxy = null;

                    success = true;
                }
            }
            else
            {
                success = true;
            }

            return success;
        }

        /// <summary>
        /// Values are loaded and updates started first, then the read-only state is set from the
        /// current status. Only after that is the handler subscribed to follow later status
        /// changes.
        /// </summary>
        public override bool Show()
        {
            InitValueSet();
            UpdateControlsState();
            RegisterEvents();

            return base.Show();
        }

        /// <summary>
        /// The += adds the handler again on every call, so each Show needs a matching Hide to avoid
        /// duplicate handling.
        /// </summary>
        private void RegisterEvents()
        {
            if (_axisProxy != null)
            {
                _axisProxy.Cia402StateChanged += OnCia402StateChanged;
            }
        }

        private void UnregisterEvents()
        {
            if (_axisProxy != null)
            {
                _axisProxy.Cia402StateChanged -= OnCia402StateChanged;
            }
        }

        /// <summary>
        /// Stops polling and unsubscribes but keeps the connections; only Release disconnects them,
        /// so Show can resume the same proxies.
        /// </summary>
        public override bool Hide()
        {
            StopFirstVoltageValueUpdate();
            StopFirstOutputValueUpdate();
            StopSecondVoltageValueUpdate();
            StopSecondOutputValueUpdate();
            UnregisterEvents();

            return base.Hide();
        }

        private void InitModelData()
        {
            InitFirstVoltageValueModelData();
            InitFirstOutputValueModelData();
            InitSecondVoltageValueModelData();
            InitSecondOutputValueModelData();
        }

        private void InitFirstVoltageValueModelData()
        {
            FirstVoltageValueViewModel?.InitModelData();
        }
        private void InitFirstOutputValueModelData()
        {
            FirstOutputValueViewModel?.InitModelData();
        }
        private void InitSecondVoltageValueModelData()
        {
            SecondVoltageValueViewModel?.InitModelData();
        }
        private void InitSecondOutputValueModelData()
        {
            SecondOutputValueViewModel?.InitModelData();
        }

        /// <summary>
        /// Only live-connected proxies are polled, at low priority. Edits bound through a
        /// dictionary entry get no automatic refresh.
        /// </summary>
        private void StartFirstVoltageValueUpdate()
        {
            if (_firstVoltageValueProxy != null)
            {
                _firstVoltageValueProxy.StartAutoUpdate(ViewConnectedParameterPriority.Low);
            }
        }
        private void StartFirstOutputValueUpdate()
        {
            if (_firstOutputValueProxy != null)
            {
                _firstOutputValueProxy.StartAutoUpdate(ViewConnectedParameterPriority.Low);
            }
        }
        private void StartSecondVoltageValueUpdate()
        {
            if (_secondVoltageValueProxy != null)
            {
                _secondVoltageValueProxy.StartAutoUpdate(ViewConnectedParameterPriority.Low);
            }
        }
        private void StartSecondOutputValueUpdate()
        {
            if (_secondOutputValueProxy != null)
            {
                _secondOutputValueProxy.StartAutoUpdate(ViewConnectedParameterPriority.Low);
            }
        }

        /// <summary>
        /// Does nothing when the value was never live-connected or was already released.
        /// </summary>
        private void StopFirstVoltageValueUpdate()
        {
            _firstVoltageValueProxy?.StopAutoUpdate();
        }
        private void StopFirstOutputValueUpdate()
        {
            _firstOutputValueProxy?.StopAutoUpdate();
        }
        private void StopSecondVoltageValueUpdate()
        {
            _secondVoltageValueProxy?.StopAutoUpdate();
        }
        private void StopSecondOutputValueUpdate()
        {
            _secondOutputValueProxy?.StopAutoUpdate();
        }
        /// <summary>
        /// Reloads model data only into edits whose IsValid is false, discarding invalid user
        /// input. Valid pending edits are left as they are.
        /// </summary>
        public void ResetInvalidValues()
        {
            ResetFirstVoltageValue();
            ResetFirstOutputValue();
            ResetSecondVoltageValue();
            ResetSecondOutputValue();
        }

        /// <summary>
        /// The null check never fails, because the property getter creates the edit on demand.
        /// </summary>
        private void ResetFirstVoltageValue()
        {
            if (FirstVoltageValueViewModel != null && !FirstVoltageValueViewModel.IsValid)
            {
                FirstVoltageValueViewModel.InitModelData();
            }
        }
        private void ResetFirstOutputValue()
        {
            if (FirstOutputValueViewModel != null && !FirstOutputValueViewModel.IsValid)
            {
                FirstOutputValueViewModel.InitModelData();
            }
        }
        private void ResetSecondVoltageValue()
        {
            if (SecondVoltageValueViewModel != null && !SecondVoltageValueViewModel.IsValid)
            {
                SecondVoltageValueViewModel.InitModelData();
            }
        }
        private void ResetSecondOutputValue()
        {
            if (SecondOutputValueViewModel != null && !SecondOutputValueViewModel.IsValid)
            {
                SecondOutputValueViewModel.InitModelData();
            }
        }

        /// <summary>
        /// Without an axis there is no status to read, so the current read-only flags stay
        /// unchanged.
        /// </summary>
        private void UpdateControlsState()
        {
            if(_axisProxy != null)
            {
                UpdateControlsState(_axisProxy.Cia402Status);
            }
        }

        /// <summary>
        /// The status is compared only against Enabled. For example, Enabled makes all four edits
        /// read-only, and any other status, such as a disabled one, makes them editable again.
        /// </summary>
        private void UpdateControlsState(Cia402Status status)
        {
            bool isReadOnly = status == Cia402Status.Enabled;

            FirstVoltageValueViewModel.IsReadOnly = isReadOnly;
            FirstOutputValueViewModel.IsReadOnly = isReadOnly;
            SecondVoltageValueViewModel.IsReadOnly = isReadOnly;
            SecondOutputValueViewModel.IsReadOnly = isReadOnly;
        }

        #endregion

        #region Private member

        /// <summary>
        /// Both are fixed at construction. The presence of the dictionary decides between live
        /// connections and lookups.
        /// </summary>
        private readonly AxisProxy _axisProxy;
        private readonly ParameterDictionaryProxy _parameterDictionary;

        /// <summary>
        /// Resolved once by ConfigureObjects; their Index and SubIndex identify the drive
        /// parameters to bind.
        /// </summary>
        private CANopenObject _setValueFirstVoltageObject;
        private CANopenObject _setValueFirstOutputObject;
        private CANopenObject _setValueSecondVoltageObject;
        private CANopenObject _setValueSecondOutputObject;

        /// <summary>
        /// Non-null only while a live connection from ConnectParameter exists. Release clears each
        /// one only after a successful disconnect.
        /// </summary>
        private ViewConnectedParameterProxy _firstVoltageValueProxy;
        private ViewConnectedParameterProxy _firstOutputValueProxy;
        private ViewConnectedParameterProxy _secondVoltageValueProxy;
        private ViewConnectedParameterProxy _secondOutputValueProxy;

        /// <summary>
        /// Backing fields for the lazily created edits, so the view model never exposes a null
        /// edit.
        /// </summary>
        private ParameterEditViewModel _firstVoltageValueViewModel;
        private ParameterEditViewModel _firstOutputValueViewModel;
        private ParameterEditViewModel _secondVoltageValueViewModel;
        private ParameterEditViewModel _secondOutputValueViewModel;

        /// <summary>
        /// Local theme dictionary loaded by InitResources and read only by LabelVoltage.
        /// </summary>
        private ResourceDictionary _resourceDictionary;

        private string _labelVoltage;
        private string _labelOutput;

        private ICommand _selectCommand;

        #endregion

        #region Enumerations

        /// <summary>
        /// Selects both the output label and which drive object set the four edits bind to.
        /// </summary>
        public enum ESetValueFunctionality
        {
            Velocity,
            Current,
        }

        #endregion
    }
}
