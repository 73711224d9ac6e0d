/*
 * Drives a regulation tuning wizard for one axis. The constructor copies the axis, controller and
 * terminology mode from the parent dialog view model and then builds the page data. Initialize in
 * minimized mode runs Load, which creates the parameter dictionary, records the controller version
 * and prepares tuning data, and then hands the axis, dictionary and connection manager to the
 * pages. Save activates tuning data and Close restores it, and both go ahead only while the device
 * is online and the controller version still matches the one seen at Load. Between Show and Hide
 * the view model listens for movement warnings from the tuning manager and asks the user to
 * confirm before the system moves.
 */
namespace CommonNetLib.DashboardFramework.Wizards.RegulationWizard
{
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Input;

    using CommonNetLib.CommunicationModel.Definitions;
    using CommonNetLib.Common;
    using CommonNetLib.Controls.WaitCursor;
    using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;
    using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Events;
    using CommonNetLib.DashboardFramework.Wizards.BaseClasses;
    using CommonNetLib.DashboardFramework.Wizards.BaseClasses.PageData;
    using CommonNetLib.DashboardFramework.Wizards.RegulationWizard.Controls;
    using CommonNetLib.DashboardFramework.Wizards.RegulationWizard.Dialogs;
    using CommonNetLib.DashboardFramework.Wizards.RegulationWizard.PageData;
    using CommonNetLib.DialogViews.RegulationWizard;
    using CommonNetLib.ManagedProxy.Controller;
    using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile;
    using CommonNetLib.ManagedProxy.DataRecorderManager;
    using CommonNetLib.ManagedProxy.DataRecorderManager.Events;
    using CommonNetLib.ManagedProxy.ParameterViewConnectionManager;
    using CommonNetLib.ManagedProxy.ParameterViewConnectionManager.Classes;
    using CommonNetLib.ManagedProxy.RegulationTuningManager;
    using CommonNetLib.ManagedProxy.RegulationTuningManager.Definitions;
    using CommonNetLib.ManagedProxy.RegulationTuningManager.Events;
    using CommonNetLib.ManagedProxy.RegulationTuningManager.Parameters;
    using CommonNetLib.ManagedProxy.StatusManager;
    using CommonNetLib.ManagedProxy.StatusManager.Definitions;
    using CommonNetLib.MvvmFramework.Commands;

    public class RegulationWizardViewModel : WizardViewModel
    {
        #region Constants
        /// <summary>
        /// Unique id of the verification parameter that holds the back-EMF test signal target
        /// velocity, which is quoted in the fast-movement warning.
        /// </summary>
        private const string TargetVelocityParameterName = "PARAM_BACK_EMF_TESTSIGNAL_TARGET_VELOCITY";
        #endregion Constants

        #region Fields
        private ICommand _toggleSideBarVisibility;
        private TuningModeViewModel _tuningModeViewModel;
        /// <summary>
        /// Version captured at Load; Save and Close compare the live controller version against it.
        /// </summary>
        private ControllerVersion _controllerVersion;
        private ParameterDictionaryProxy _parameterDictionary;
        private RegulationWizardDialogViewModel _wizardDialogViewModel;
        /// <summary>
        /// The three tuning state fields are plain values with no change notification;
        /// IsIdentificationActive reads the cached identification state rather than asking the
        /// manager.
        /// </summary>
        private RegulationTuningManagerState _tuningManagerState = RegulationTuningManagerState.Undefined;
        private SystemIdentificationState _tuningIdentificationState = SystemIdentificationState.Undefined;
        private ControlLoopVerificationState _tuningVerificationState = ControlLoopVerificationState.Undefined;
        #endregion Fields

        #region Constructors
        public RegulationWizardViewModel(RegulationWizardDialogViewModel parent)
        {
            // Must run before CreatePageData so Axis and Controller are set when the pages are
            // built.
            InitRegulationTuningDialogViewModel(parent);
            CreatePageData();
        }
        #endregion Constructors

        #region Properties
        public string NavigationTreeLabel
        {
            get
            {
                // Joins the two localized labels with one space, e.g. "Regulation Tuning" and
                // "Steps" give "Regulation Tuning Steps".
                return string.Format("{0} {1}", ResourceDictionaries.ResourceDictionary[Themes.ResourceKeys.LabelRegulationTuning],
                    ResourceDictionaries.ResourceDictionary[Themes.ResourceKeys.LabelSteps]);
            }
        }

        public ICommand ToggleSideBarVisibility
        {
            // Created on first read and then reused; the command can always execute.
            get { return _toggleSideBarVisibility ?? (_toggleSideBarVisibility = new DelegateCommand(OnToggleSideBarVisibility, () => true)); }
        }

        public RegulationWizardDialogViewModel WizardDialogViewModel
        {
            get { return _wizardDialogViewModel; }
        }

        public ParameterDictionaryProxy ParameterDictionary
        {
            get { return _parameterDictionary; }
        }

        public RegulationTuningManagerState TuningManagerState
        {
            get { return _tuningManagerState; }
            set { _tuningManagerState = value; }
        }

        public SystemIdentificationState TuningIdentificationState
        {
            get { return _tuningIdentificationState; }
            set { _tuningIdentificationState = value; }
        }

        public ControlLoopVerificationState TuningVerificationState
        {
            get { return _tuningVerificationState; }
            set { _tuningVerificationState = value; }
        }

        /// <summary>
        /// Read again on every access, so it follows the current Axis and returns null when no axis
        /// is set.
        /// </summary>
        private RegulationTuningManagerProxy RegulationTuningManager
        {
            get
            {
                RegulationTuningManagerProxy result = null;

                if (Axis != null)
                {
                    result = Axis.RegulationTuningManager;
                }

                return result;
            }
        }

        public TuningModeViewModel TuningModeViewModel
        {
            // Created on first read with this wizard as its owner.
            get { return _tuningModeViewModel ?? (_tuningModeViewModel = new TuningModeViewModel(this)); }
            set
            {
                _tuningModeViewModel = value;
                OnPropertyChanged("TuningModeViewModel");
            }
        }

        public virtual void SetAutoTuningMode()
	    {
	    }

        public virtual void SetManualTuningMode()
	    {
	    }

        public bool ShowTuningModeSelector
        {
            // Write-only; setting it creates the tuning mode view model if it does not exist yet.
            set { TuningModeViewModel.IsVisible = value; }
        }

        #endregion Properties

        #region Methods

        private void OnToggleSideBarVisibility()
        {
            if (SideBar.IsVisible)
            {
                SideBar.Hide();
            }
            else
            {
                SideBar.Show();
            }
        }

        private void OnLabelChanged(object sender, LabelChangedEventArgs e)
        {
            // Keeps the wizard label in step with the axis label after InitLabel has subscribed.
            Label = e.Label;
        }

        private void InitRegulationTuningDialogViewModel(RegulationWizardDialogViewModel wizardDialogViewModel)
        {
           // With a null parent the dialog field stays unset, InitControllerAxis does nothing, and
           // InitLabel finds no axis.
           if (wizardDialogViewModel != null)
            {
                _wizardDialogViewModel = wizardDialogViewModel;
            }

            InitControllerAxis();
            InitLabel();
        }

        /// <summary>
        /// The page data gets the wizard as parent before its groups are created, so that the
        /// pages find the wizard dialog through their parents.
        /// </summary>
        private void CreatePageData()
        {
            var pageData = new RegulationWizardPageDataModel { Parent = this };
            pageData.CreatePageGroups();
            PageData = pageData;
        }

        private void InitLabel()
        {
            if (Axis != null)
            {
                Label = Axis.Label;
                // The subscription stays in place for the life of this view model; nothing here
                // removes it.
                Axis.LabelChanged += OnLabelChanged;
            }
        }

        private void InitControllerAxis()
        {
            if (_wizardDialogViewModel != null)
            {
                Axis = _wizardDialogViewModel.Axis;
                Controller = _wizardDialogViewModel.Controller;
                TerminologyMode = _wizardDialogViewModel.TerminologyMode;
            }
        }

        private bool GetTargetVelocity(int systemId, int controllerId, out string velocity)
        {
            var result = false;
            var valueInLong = (long)0;
            var unitText = string.Empty;
            var testSignalType = string.Empty;
            velocity = string.Empty;

            // The selected verification signal type label picks which parameter set holds the
            // target velocity.
            if ((RegulationTuningManager != null) && RegulationTuningManager.GetSelectedControllerVerificationSignalTypeLabel(systemId, controllerId, ref testSignalType))
            {
                var targetVelocity = GetTargetVelocity(systemId, controllerId, testSignalType);
                if ((targetVelocity != null) && targetVelocity.GetValue(ref valueInLong, ref unitText))
                {
                    // The value is read as a whole number and its unit is appended, e.g. 1500 and
                    // "rpm" give "1500 rpm".
                    velocity = string.Format("{0}", valueInLong);
                    velocity = velocity + " " + unitText;
                    result = true;
                }
            }

            return result;
        }

        private TuningParameterProxy GetTargetVelocity(int systemId, int controllerId, string testSignalType)
        {
            return GetParameterProxy(systemId, controllerId, testSignalType, TargetVelocityParameterName);
        }

        /// <summary>
        /// Returns the first parameter whose unique id matches, or null when the manager is
        /// missing, the query fails or no parameter matches.
        /// </summary>
        private TuningParameterProxy GetParameterProxy(int systemId, int controllerId, string testSignalType, string uniqueId)
        {
            TuningParameterProxy parameterProxy = null;
            var parameters = new List<TuningParameterProxy>();

            if ((RegulationTuningManager != null) && RegulationTuningManager.GetControllerVerificationParameters(systemId, controllerId, testSignalType, parameters))
            {
                foreach (var parameter in parameters)
                {
                    if (parameter.UniqueId == uniqueId)
                    {
                        parameterProxy = parameter;
                        break;
                    }
                }
            }

            return parameterProxy;
        }

        /// <summary>
        /// Connects to the drive's torque constant by index and subindex, reads it, then
        /// disconnects; the result is false if the connection or the read fails.
        /// </summary>
        private bool GetTorqueConstantValue(ref double value)
        {
            var result = false;
            var dcsDrive = AxisInfo.DcsDeviceDrive;
            var unitText = string.Empty;

            ViewConnectedParameterProxy torqueConstantParameter;
            if (Axis.ConnectParameter(dcsDrive.TorqueConstant.Index, dcsDrive.TorqueConstant.SubIndex, out torqueConstantParameter) && (torqueConstantParameter != null))
            {
                result = torqueConstantParameter.GetValue(ref value, ref unitText);
                Axis.DisconnectParameter(torqueConstantParameter);
            }

            return result;
        }

        private bool IsTorqueConstantConfigured()
        {
            bool result = false;
            double value = 0;

            // A zero or negative torque constant counts as not configured, as does a failed read.
            if (GetTorqueConstantValue(ref value) && value > 0)
            {
                result = true;
            }

            return result;
        }

        #endregion Methods

        #region Public Methods

        /// <summary>
        /// The version is recorded only when the dictionary loaded, and tuning data is initialized
        /// only then; any failure makes Initialize fail.
        /// </summary>
        public bool Load()
        {
            var result = LoadParameterDictionary();

            ControllerVersion version;
            if (result && GetControllerVersion(out version))
            {
                _controllerVersion = version;
            }

            if (result)
            {
                result = InitTuningData();
            }

            return result;
        }

        public bool Save()
        {
            var result = false;

            // With no connection an error box is shown and Save returns false.
            if (IsDeviceOnline())
            {
                using (new WaitCursor())
                {
                    var matchingVersion = true;

                    ControllerVersion version;
                    // If the current version cannot be read, the versions are treated as matching.
                    if (GetControllerVersion(out version))
                    {
                        matchingVersion = _controllerVersion.Equals(version);
                    }

                    if (matchingVersion)
                    {
                        if (CheckAllPagesState())
                        {
                            // ActivateTuningData reports its own failure through a dialog and does
                            // not change the return value, so Save returns true once every page is
                            // valid.
                            ActivateTuningData();
                            ClearErrors();
                            result = true;
                        }
                    }
                    else
                    {
                        // On a version mismatch nothing is written and Save returns false.
                        RegulationWizardMessageDialog.ShowErrorControllerVersionMismatch(this);
                    }
                }
            }
            else
            {
                RegulationWizardMessageDialog.ShowErrorNoConnection(this);
            }

            return result;
        }

        private bool IsDeviceOnline()
        {
            bool result = false;

            if (Axis != null && Axis.StatusManager != null)
            {
                CommunicationStatus status = Axis.StatusManager.CommunicationStatus;
                // Paused, Online, Info, Error and Warning all count as reachable; any other
                // status, or a missing axis or status manager, counts as offline.
                if (status == CommunicationStatus.Paused
                    || status == CommunicationStatus.Online
                    || status == CommunicationStatus.Info
                    || status == CommunicationStatus.Error
                    || status == CommunicationStatus.Warning
                )
                {
                    result = true;
                }
            }

            return result;
        }

        /// <summary>
        /// Returns true without restoring anything when the device is offline or the controller
        /// version differs; it returns false only when the restore itself fails.
        /// </summary>
        public bool Close()
        {
            bool result = true;

            if (IsDeviceOnline())
            {
                using (new WaitCursor())
                {
                    var matchingVersion = true;

                    ControllerVersion version;
                    if (GetControllerVersion(out version))
                    {
                        matchingVersion = _controllerVersion.Equals(version);
                    }

                    if (matchingVersion)
                    {
                        result = RestoreTuningData();
                        if (result)
                        {
                            ClearErrors();
                        }
                    }
                }
            }

            return result;
        }

        public bool CanClose()
        {
            // Closing is allowed only when tuning, identification and verification are all idle.
            return !IsTuningActive() && !IsIdentificationActive() && !IsVerificationActive();
        }

        private bool IsTuningActive()
        {
            bool result = false;

            if (RegulationTuningManager != null)
            {
                // Reads the live manager state, unlike the identification check, which uses the
                // cached field.
                result = RegulationTuningManager.ManagerState == RegulationTuningManagerState.Started;
            }

            return result;
        }

        private bool IsIdentificationActive()
        {
            bool result = false;

            result = (TuningIdentificationState == SystemIdentificationState.Started);

            return result;
        }

        private bool IsVerificationActive()
        {
            bool result = false;

            DataRecorderManagerProxy dataRecorderManager = null;
            if (RegulationTuningManager != null)
            {
                dataRecorderManager = RegulationTuningManager.DataRecorderManager;
            }

            if (dataRecorderManager != null)
            {
                DataRecorderManagerProxy.DataRecorderControlState controlState;
                dataRecorderManager.GetControlState(out controlState);
                // Verification counts as active while the data recorder is running.
                result = (controlState == DataRecorderManagerProxy.DataRecorderControlState.Running);
            }

            return result;
        }

        private bool LoadParameterDictionary()
        {
            bool result = false;

            if (Axis != null)
            {
                _parameterDictionary = Axis.CreateParameterDictionary();
                if (_parameterDictionary != null)
                {
                    result = true;
                }
            }

            return result;
        }

        private bool InitTuningData()
        {
            var result = false;
            if (RegulationTuningManager != null)
            {
                result = RegulationTuningManager.InitTuningData();
            }
            return result;
        }

        private void ActivateTuningData()
        {
            var result = false;
            var reasonMissingParameter = string.Empty;
            var solutionMissingParameter = string.Empty;
            // Solution text passed to the error dialog when activation fails; the manager fills in
            // the reason and its own solution.
            var target = (string)(ResourceDictionaries.ResourceDictionary[Themes.ResourceKeys.SolutionTuningFailedSaveAllParameters]);

            if (RegulationTuningManager != null)
            {
                result = RegulationTuningManager.ActivateTuningData(ref reasonMissingParameter, ref solutionMissingParameter);
            }

            if (!result)
            {
                RegulationWizardMessageDialog.ShowError(this, reasonMissingParameter, solutionMissingParameter, target);
            }
        }

        private void ClearErrors()
        {
            if (Axis != null)
            {
                // Run after a successful save or restore to clear the device's errors.
                Axis.ClearDevice();
            }
        }

        private bool CheckAllPagesState()
        {
            var result = false;

            if (PageData != null)
            {
                result = true;

                var pageGroupItems = PageData.PageGroupItems;

                // Once a page is invalid the result stays false; the break leaves only the inner
                // loop, so later groups are still visited but cannot reset it.
                foreach (var pageGroupItem in pageGroupItems)
                {
                    var pageItems = pageGroupItem.PageItems;

                    foreach (var pageItem in pageItems)
                    {
                        if (!pageItem.IsValid)
                        {
                            result = false;
                            break;
                        }
                    }
                }

                if (!result)
                {
                    // The validation error dialog is shown at most once, after all groups are
                    // checked.
                    RegulationWizardMessageDialog.Show(this);
                }
            }

            return result;
        }

        private bool RestoreTuningData()
        {
            var result = false;
            var reasonWriteParameter = string.Empty;
            var solutionWriteParameter = string.Empty;
            var target = (string)(ResourceDictionaries.ResourceDictionary[Themes.ResourceKeys.SolutionWriteParameterFailed]);

            if (RegulationTuningManager != null)
            {
                result = RegulationTuningManager.RestoreTuningData(ref reasonWriteParameter, ref solutionWriteParameter);
            }

            if (!result)
            {
                RegulationWizardMessageDialog.Show(this, reasonWriteParameter, solutionWriteParameter, target);
            }

            return result;
        }

        private void ReleaseParameterDictionaries()
        {
            ReleaseParameterDictionary();
        }

        /// <summary>
        /// The field is cleared only when the axis confirms the release; a failed release keeps the
        /// reference.
        /// </summary>
        private void ReleaseParameterDictionary()
        {
            if (Axis != null && _parameterDictionary != null)
            {
                if (Axis.ReleaseParameterDictionary(_parameterDictionary))
                {
                    _parameterDictionary = null;
                }
            }
        }
        #endregion Public Methods

        #region Overrides

        public override bool Initialize(object source, UiElementInitializeMode mode)
        {
            var result = false;

            // Only minimized mode loads the wizard; in any other mode the result is false and,
            // because && short-circuits, base.Initialize is never called.
            if ((mode == UiElementInitializeMode.Minimized) && (Load()))
            {
                result = InitializePageData(source, mode);
            }

            return result && base.Initialize(source, mode);
        }

        private bool InitializePageData(object source, UiElementInitializeMode mode)
        {
            var result = true;

            if (PageData != null)
            {
                // Axis and dictionary are handed to the pages before the connection manager and
                // before page initialization, so the pages can use them while initializing.
                PageData.InitAxis(Axis);
                PageData.InitParameterDictionary(ParameterDictionary);

                var regulationWizardPageDataModel = PageData as RegulationWizardPageDataModel;

                // If the page data is not the regulation type, the result stays true without
                // page-level initialization.
                if (regulationWizardPageDataModel != null)
                {
                    regulationWizardPageDataModel.InitConnectionManager(Axis.ConnectionManager);
                    result = regulationWizardPageDataModel.Initialize(source, mode);
                }
            }

            return result;
        }

        public override bool Release(object source, UiElementInitializeMode mode)
        {
            if ((mode == UiElementInitializeMode.Minimized))
            {
                // Pages are released before the dictionary they were given, and base.Release runs
                // in every mode.
                ReleasePageData(mode);
                ReleaseParameterDictionaries();
            }

            return base.Release(source, mode);
        }

        private void ReleasePageData(UiElementInitializeMode mode)
        {
            if(PageData != null)
            {
                PageData.Release(mode);
            }
        }

        public override bool Show()
        {
            var result = base.Show();

            if (Header != null)
            {
                Header.Show();
            }

            // Registering after base.Show means movement warnings are only handled while the
            // wizard is shown; Hide removes the handler.
            RegisterEvents();

            WizardPageDataModel pageData = PageData;
            if (pageData != null)
            {
                pageData.Show();
            }

            return result;
        }

        private void RegisterEvents()
        {
            // Removing first keeps repeated Show calls from adding the handler twice; removing a
            // handler that was never added does nothing.
            UnregisterEvents();

            if (RegulationTuningManager != null)
            {
                RegulationTuningManager.MovementStateChanging += RegulationTuningManagerOnMovementStateChanging;
            }
        }

        public override bool Hide()
        {
            UnregisterEvents();

            WizardPageDataModel pageData = PageData;
            if (pageData != null)
            {
                pageData.Hide();
            }

            return base.Hide();
        }

        private void UnregisterEvents()
        {
            if (RegulationTuningManager != null)
            {
                RegulationTuningManager.MovementStateChanging -= RegulationTuningManagerOnMovementStateChanging;
            }
        }

        private void RegulationTuningManagerOnMovementStateChanging(object sender, MovementStateChangingEventArgs args)
        {
            // Only the WillMove state asks the user; other movement states leave AllowChange
            // untouched.
            if (args.State == TuningMovementState.WillMove)
            {
                MessageBoxResult result;

                // A sensorless system or a back-EMF observer controller gets the specialised
                // warning with its torque constant and velocity checks.
                if (args.SystemId == (int)TuningSystemTypes.Sensorless
                    || args.ControllerId == (int)TuningControllerTypes.BackEmfObserver)
                {
                    result = ShowSensorlessBemfObserverWarning(args);
                }
                else
                {
                    result = RegulationWizardMessageDialog.ShowWarningSystemWillMove(Controller.Label);
                }

                // Movement goes ahead only if the user answers Yes.
                args.AllowChange = result == MessageBoxResult.Yes;
            }
        }

        private MessageBoxResult ShowSensorlessBemfObserverWarning(MovementStateChangingEventArgs args)
        {
             MessageBoxResult result;

            // During identification the common warning is shown without checking the torque
            // constant.
            if (args.Stage != TuningStage.Identification)
            {
                if (IsTorqueConstantConfigured())
                {
                    string velocity;
                    if (GetTargetVelocity(args.SystemId, args.ControllerId, out velocity))
                    {
                        // The warning names the target velocity when it could be read, e.g. "1500
                        // rpm"; otherwise the common warning is shown.
                        result = RegulationWizardMessageDialog.ShowWarningSystemWillMoveFast(Controller.Label, velocity);
                    }
                    else
                    {
                        result = RegulationWizardMessageDialog.ShowCommonWarningSystemWillMove(Controller.Label);
                    }
                }
                else
                {
                    // An unconfigured torque constant shows an error, and its result decides
                    // whether movement is allowed.
                    result = RegulationWizardMessageDialog.ShowErrorTorqueConstantUnconfigured(this);
                }
            }
            else
            {
                result = RegulationWizardMessageDialog.ShowCommonWarningSystemWillMove(Controller.Label);
            }

            return result;
        }

        #endregion Overrides
    }
}
