using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using CommonNetLib.Common;
using CommonNetLib.CommunicationModel.Definitions;
using CommonNetLib.Controls.Parameters;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.ParameterDictionary;
using CommonNetLib.Themes;

namespace CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.DeviceControl
{
    public class DeviceControlPageViewModel : StartupWizardPageViewModel
    {
        #region fields

        private ParameterComboViewModel _shutdownOptionCodeViewModel;
        private ParameterComboViewModel _disableOperationViewModel;
        private ParameterComboViewModel _haltOptionCodeViewModel;
        private ParameterComboViewModel _quickStopOptionViewModel;
        private ParameterComboViewModel _faultReactionViewModel;
        private ParameterComboViewModel _abortConnectionViewModel;
        private ParameterEditViewModel  _profileDecelerationViewModel;
        private ParameterEditViewModel  _quickStopDecelerationViewModel;

        private ParameterEntryProxy _shutdownOptionCodeParameterEntry;
        private ParameterEntryProxy _disableOperationOptionCodeParameterEntry;
        private ParameterEntryProxy _haltOptionCodeParameterEntry;
        private ParameterEntryProxy _quickStopOptionCodeParameterEntry;
        private ParameterEntryProxy _faultReactionOptionCodeParameterEntry;
        private ParameterEntryProxy _abortConnectionOptionCodeParameterEntry;
        private ParameterEntryProxy _profileDecelerationParameterEntry;
        private ParameterEntryProxy _quickStopDecelerationParameterEntry;

        #endregion

        #region constructors

        public DeviceControlPageViewModel()
        {
            InitAutomationId();
            InitLabelDescription();
        }

        #endregion

        #region properties

        [SuppressMessage("Microsoft.Design", "CA1065:DoNotRaiseExceptionsInUnexpectedLocations")]
        public ParameterComboViewModel ShutdownOptionCodeViewModel
        {
            get
            {
                return _shutdownOptionCodeViewModel ?? (_shutdownOptionCodeViewModel = CreateParameterComboViewModel   ());
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1065:DoNotRaiseExceptionsInUnexpectedLocations")]
        public ParameterComboViewModel DisableOperationOptionCodeViewModel
        {
            get
            {
                return _disableOperationViewModel ?? (_disableOperationViewModel = CreateParameterComboViewModel());
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1065:DoNotRaiseExceptionsInUnexpectedLocations")]
        public ParameterComboViewModel HaltOptionCodeViewModel
        {
            get
            {
                return _haltOptionCodeViewModel ?? (_haltOptionCodeViewModel = CreateParameterComboViewModel());
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1065:DoNotRaiseExceptionsInUnexpectedLocations")]
        public ParameterComboViewModel QuickStopOptionCodeViewModel
        {
            get
            {
                return _quickStopOptionViewModel ?? (_quickStopOptionViewModel = CreateParameterComboViewModel());
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1065:DoNotRaiseExceptionsInUnexpectedLocations")]
        public ParameterComboViewModel FaultReactionOptionCodeViewModel
        {
            get
            {
                return _faultReactionViewModel ?? (_faultReactionViewModel = CreateParameterComboViewModel());
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1065:DoNotRaiseExceptionsInUnexpectedLocations")]
        public ParameterComboViewModel AbortConnectionOptionCodeViewModel
        {
            get
            {
                return _abortConnectionViewModel ?? (_abortConnectionViewModel = CreateParameterComboViewModel());
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1065:DoNotRaiseExceptionsInUnexpectedLocations")]
        public ParameterEditViewModel ProfileDecelerationViewModel
        {
            get
            {
                return _profileDecelerationViewModel ?? (_profileDecelerationViewModel = CreateParameterEditViewModel());
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1065:DoNotRaiseExceptionsInUnexpectedLocations")]
        public ParameterEditViewModel QuickStopDecelerationViewModel
        {
            get
            {
                return _quickStopDecelerationViewModel ?? (_quickStopDecelerationViewModel = CreateParameterEditViewModel());
            }
        }

        public bool IsShutdownOptionVisible { get; private set; }

        public bool IsDisableOperationOptionVisible { get; private set; }

        public bool IsHaltOptionVisible { get; private set; }

        public bool IsQuickStopOptionVisible { get; private set; }

        public bool IsFaultReactionOptionVisible { get; private set; }

        public bool IsAbortConnectionOptionVisible { get; private set; }

        public bool IsProfileDecelerationVisible { get; private set; }

        public bool IsQuickStopDecelerationVisible { get; private set; }

        public string ShutdownOptionLabel
        {
            get
            {
                var res = string.Empty;
                if (_shutdownOptionCodeParameterEntry != null)
                {
                    res = _shutdownOptionCodeParameterEntry.Label;
                }
                return res;
            }
        }

        public string DisableOperationOptionLabel
        {
            get
            {
                var res = string.Empty;
                if (_disableOperationOptionCodeParameterEntry != null)
                {
                    res = _disableOperationOptionCodeParameterEntry.Label;
                }
                return res;
            }
        }

        public string HaltOptionLabel
        {
            get
            {
                var res = string.Empty;
                if (_haltOptionCodeParameterEntry != null)
                {
                    res = _haltOptionCodeParameterEntry.Label;
                }
                return res;
            }
        }

        public string QuickStopOptionLabel
        {
            get
            {
                var res = string.Empty;
                if (_quickStopOptionCodeParameterEntry != null)
                {
                    res = _quickStopOptionCodeParameterEntry.Label;
                }
                return res;
            }
        }

        public string FaultReactionOptionLabel
        {
            get
            {
                var res = string.Empty;
                if (_faultReactionOptionCodeParameterEntry != null)
                {
                    res = _faultReactionOptionCodeParameterEntry.Label;
                }
                return res;
            }
        }

        public string AbortConnectionOptionLabel
        {
            get
            {
                var res = string.Empty;
                if (_abortConnectionOptionCodeParameterEntry != null)
                {
                    res = _abortConnectionOptionCodeParameterEntry.Label;
                }
                return res;
            }
        }

        public string ProfileDecelerationLabel
        {
            get
            {
                var res = string.Empty;
                if (_profileDecelerationParameterEntry != null)
                {
                    res = _profileDecelerationParameterEntry.Label;
                }
                return res;
            }
        }

        public string QuickStopDecelerationLabel
        {
            get
            {
                var res = string.Empty;
                if (_quickStopDecelerationParameterEntry != null)
                {
                    res = _quickStopDecelerationParameterEntry.Label;
                }
                return res;
            }
        }
        
        #endregion

        #region methods

        #region initialize

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods",
            MessageId = "0")]
        public override bool Initialize(object source, UiElementInitializeMode mode)
        {
            var res = true;

            if (mode == UiElementInitializeMode.Minimized)
            {
                SetHelpId(48, HelpIdDefinitionsDevice.HelpTargetWizardStartup,
                    HelpIdDefinitionsDevice.HelpSubTargetWizardStartupDeviceControl, 0);
                res = ConnectViewModelsWithParameters();
            }

            return res && base.Initialize(source, mode);
        }

        private void InitAutomationId()
        {
            AutomationId = "DeviceControl";
        }

        private void InitLabelDescription()
        {
            Label = (string) ResourceDictionaries.ResourceDictionary[ResourceKeys.LabelDeviceControlKey];
            Description = (string)ResourceDictionaries.ResourceDictionary[ResourceKeys.DescriptionDeviceControlPage];
        }

        private static bool InitValidModelData(ParameterEditViewModel parameterEditViewModel)
        {
            var res = false;

            if (parameterEditViewModel.IsValid)
            {
                res = parameterEditViewModel.InitModelData();
            }

            return res;
        }

        public override bool Show()
        {
            var res =
                base.Show() &
                ShutdownOptionCodeViewModel.InitModelData() &
                DisableOperationOptionCodeViewModel.InitModelData();

            HaltOptionCodeViewModel.InitModelData();

            return (
                res &
                QuickStopOptionCodeViewModel.InitModelData() &
                FaultReactionOptionCodeViewModel.InitModelData() &
                AbortConnectionOptionCodeViewModel.InitModelData() &
                InitValidModelData(ProfileDecelerationViewModel) &
                InitValidModelData(QuickStopDecelerationViewModel) );
        }

        #endregion

        private bool ConnectViewModelsWithParameters()
        {
            var res = false;

            IsShutdownOptionVisible          =       ConnectShutdownOptionCode();
            IsDisableOperationOptionVisible  =       ConnectDisableOperationOptionCode();
            IsHaltOptionVisible              =       ConnectHaltOptionCode();
            IsQuickStopOptionVisible         =       ConnectQuickStopOptionCode();
            IsFaultReactionOptionVisible     =       ConnectFaultReactionOptionCode();
            IsAbortConnectionOptionVisible   =       ConnectAbortConnectionOptionCode();
            IsProfileDecelerationVisible     =       ConnectProfileDeceleration();
            IsQuickStopDecelerationVisible   =       ConnectQuickStopDeceleration();

            if( IsShutdownOptionVisible          ||
                IsDisableOperationOptionVisible  ||
                IsHaltOptionVisible              ||
                IsQuickStopOptionVisible         ||
                IsFaultReactionOptionVisible     ||
                IsAbortConnectionOptionVisible   ||
                IsProfileDecelerationVisible     ||
                IsQuickStopDecelerationVisible)
            {
                res = true;
            }

            return res;
        }

        private bool ConnectShutdownOptionCode()
        {
            var res = false;

            var params2CanOpenDrive = AxisInfo.DcsCanOpenDrive;
            if (SearchParameter(params2CanOpenDrive.ShutdownOptionCode.Index, params2CanOpenDrive.ShutdownOptionCode.SubIndex, out _shutdownOptionCodeParameterEntry))
            {
                res = ShutdownOptionCodeViewModel.InitModel(_shutdownOptionCodeParameterEntry);
            }
            return res;
        }

        private bool ConnectDisableOperationOptionCode()
        {
            var res = false;

            var params2CanOpenDrive = AxisInfo.DcsCanOpenDrive;
            if (SearchParameter(params2CanOpenDrive.DisableOperationOptionCode.Index, params2CanOpenDrive.DisableOperationOptionCode.SubIndex,
                out _disableOperationOptionCodeParameterEntry))
            {
                res = DisableOperationOptionCodeViewModel.InitModel(_disableOperationOptionCodeParameterEntry);
            }

            return res;
        }

        private bool ConnectHaltOptionCode()
        {
            var res = false;

            var params2CanOpenDrive = AxisInfo.DcsCanOpenDrive;
            if (SearchParameter(params2CanOpenDrive.HaltOptionCode.Index, params2CanOpenDrive.HaltOptionCode.SubIndex,
                out _haltOptionCodeParameterEntry))
            {
                res = HaltOptionCodeViewModel.InitModel(_haltOptionCodeParameterEntry);
            }

            return res;
        }

        private bool ConnectQuickStopOptionCode()
        {
            var res = false;

            var params2CanOpenDrive = AxisInfo.DcsCanOpenDrive;
            if (SearchParameter(params2CanOpenDrive.QuickStopOptionCode.Index, params2CanOpenDrive.QuickStopOptionCode.SubIndex,
                out _quickStopOptionCodeParameterEntry))
            {
                res = QuickStopOptionCodeViewModel.InitModel(_quickStopOptionCodeParameterEntry);
            }

            return res;
        }

        private bool ConnectFaultReactionOptionCode()
        {
            var res = false;

            var params2CanOpenDrive = AxisInfo.DcsCanOpenDrive;
            if (SearchParameter(params2CanOpenDrive.FaultReactionOptionCode.Index, params2CanOpenDrive.FaultReactionOptionCode.SubIndex,
                out _faultReactionOptionCodeParameterEntry))
            {
                res = FaultReactionOptionCodeViewModel.InitModel(_faultReactionOptionCodeParameterEntry);
            }

            return res;
        }

        private bool ConnectAbortConnectionOptionCode()
        {
            var res = false;

            var params2CanOpenDrive = AxisInfo.DcsCanOpenDrive;
            if (SearchParameter(params2CanOpenDrive.AbortConnectionOptionCode.Index, params2CanOpenDrive.AbortConnectionOptionCode.SubIndex,
                out _abortConnectionOptionCodeParameterEntry))
            {
                res = AbortConnectionOptionCodeViewModel.InitModel(_abortConnectionOptionCodeParameterEntry);
            }

            return res;
        }

        private bool ConnectProfileDeceleration()
        {
            var res = false;

            var params2CanOpenDrive = AxisInfo.DcsCanOpenDrive;
            if (SearchParameter(params2CanOpenDrive.ProfileDeceleration.Index, params2CanOpenDrive.ProfileDeceleration.SubIndex,
                out _profileDecelerationParameterEntry))
            {
                res = ProfileDecelerationViewModel.InitModel(_profileDecelerationParameterEntry);
            }

            return res;
        }

        private bool ConnectQuickStopDeceleration()
        {
            var res = false;

            var params2CanOpenDrive = AxisInfo.DcsCanOpenDrive;
            if (SearchParameter(params2CanOpenDrive.QuickStopDeceleration.Index, params2CanOpenDrive.QuickStopDeceleration.SubIndex,
                out _quickStopDecelerationParameterEntry))
            {
                res = QuickStopDecelerationViewModel.InitModel(_quickStopDecelerationParameterEntry);
            }

            return res;
        }

        private ParameterComboViewModel CreateParameterComboViewModel()
        {
            var parameterComboViewModel = new ParameterComboViewModel {ShowLabel = false};
            parameterComboViewModel.InitParent(this, false);
            return parameterComboViewModel;
        }

        private ParameterEditViewModel CreateParameterEditViewModel()
        {
            var parameterEditViewModel = new ParameterEditViewModel {ShowLabel = false};
            parameterEditViewModel.InitParent(this, false);

            return parameterEditViewModel;
        }

        #endregion
    }
}
