/*
 * Drives the startup wizard page that edits the drive's standstill-window and position-window
 * parameters. During minimized initialization it looks each parameter up by index and subindex
 * from the axis info. It then binds the lazily created edit and checkbox view models to the
 * entries it finds and decides which sections are visible. Show later loads current values into
 * all of them. The position window goes through PositionWindowModel so its edit field gets a fixed
 * range, and its visibility also controls the second description sector. Checkbox events recompute
 * whether the standstill timeout field is enabled.
 */
using System;
using System.ComponentModel;
using System.Linq;

using CommonNetLib.CommunicationModel.Definitions;
using static CommonNetLib.Common.ResourceDictionaries;
using CommonNetLib.Controls.Parameters;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Interfaces;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Controls;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Windows.Classes;
using CommonNetLib.HelpFramework;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.ParameterDictionary;
using CommonNetLib.Themes;


namespace CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Windows
{
    public class WindowsPageViewModel : StartupWizardPageViewModel
    {
        #region Members

        private ParameterCheckBoxValuesViewModel _standstillWindowActivatorViewModel;
        private ParameterEditViewModel _standstillWindowViewModel;
        private ParameterEditViewModel _standstillWindowTimeViewModel;
        private ParameterCheckBoxValuesViewModel _standstillWindowTimeoutActivatorViewModel;
        private ParameterEditViewModel _standstillWindowTimeoutViewModel;
        private ParameterCheckBoxValuesViewModel _positionWindowActivatorViewModel;
        private ParameterEditViewModel _positionWindowViewModel;
        private ParameterEditViewModel _positionWindowTimeViewModel;
        /// <summary>
        /// These entries are filled by SearchParameter in the Connect methods and stay null when a
        /// parameter is not found. The label properties and the activator Init methods test them
        /// for that.
        /// </summary>
        private ParameterEntryProxy _standstillWindowParameterEntry;
        private ParameterEntryProxy _standstillWindowTimeParameterEntry;
        private ParameterEntryProxy _standstillWindowTimeoutParameterEntry;
        private ParameterEntryProxy _positionWindowParameterEntry;
        private ParameterEntryProxy _positionWindowTimeParameterEntry;
        private PositionWindowModel _positionWindowModel;
        private bool _positionWindowVisible;

        #endregion
        

        /// <summary>
        /// Only sets texts and identifiers. Parameter binding waits for Initialize in Minimized
        /// mode, where the Connect methods read AxisInfo.
        /// </summary>
        public WindowsPageViewModel()
        {
            InitAutomationId();
            InitLabelDescription();
            InitSectorTwo();
        }


        #region Properties

        /// <summary>
        /// Each view model in this group is created on first read through ??, so its getter returns
        /// the same instance afterwards. Edit fields come from CreateParameterEditViewModel with
        /// this page as parent.
        /// </summary>
        public ParameterCheckBoxValuesViewModel StandstillWindowActivatorViewModel
        {
            get { return _standstillWindowActivatorViewModel ?? (_standstillWindowActivatorViewModel = new ParameterCheckBoxValuesViewModel()); }
        }

        public ParameterEditViewModel StandstillWindowViewModel
        {
            get { return _standstillWindowViewModel ?? (_standstillWindowViewModel = CreateParameterEditViewModel()); }
        }

        public ParameterEditViewModel StandstillWindowTimeViewModel
        {
            get { return _standstillWindowTimeViewModel ?? (_standstillWindowTimeViewModel = CreateParameterEditViewModel()); }
        }

        public ParameterCheckBoxValuesViewModel StandstillWindowTimeoutActivatorViewModel
        {
            get { return _standstillWindowTimeoutActivatorViewModel ?? (_standstillWindowTimeoutActivatorViewModel = new ParameterCheckBoxValuesViewModel()); }
        }

        public ParameterEditViewModel StandstillWindowTimeoutViewModel
        {
            get { return _standstillWindowTimeoutViewModel ?? (_standstillWindowTimeoutViewModel = CreateParameterEditViewModel()); }
        }


        public ParameterCheckBoxValuesViewModel PositionWindowActivatorViewModel
        {
            get { return _positionWindowActivatorViewModel ?? (_positionWindowActivatorViewModel = new ParameterCheckBoxValuesViewModel()); }
        }

        public ParameterEditViewModel PositionWindowViewModel
        {
            get { return _positionWindowViewModel ?? (_positionWindowViewModel = CreateParameterEditViewModel()); }
        }

        public ParameterEditViewModel PositionWindowTimeViewModel
        {
            get { return _positionWindowTimeViewModel ?? (_positionWindowTimeViewModel = CreateParameterEditViewModel()); }
        }


        /// <summary>
        /// Assigned from ConnectStandstillWindow's result during minimized Initialize.
        /// </summary>
        public bool IsStandstillWindowVisible
        {
            get;
            private set;
        }

        public bool IsPositionWindowVisible
        {
            get { return _positionWindowVisible; }
            // Copies the value into IsSectorTwoVisible, so the position sector and the second
            // description hide together. This overrides the true that InitSectorTwo sets in the
            // constructor.
            private set 
            {
                _positionWindowVisible = value;
                IsSectorTwoVisible = value;
            }
        }

        /// <summary>
        /// Computed on each read and never stored, so the two checked-state handlers raise its
        /// change notice. Example: standstill activator checked and timeout activator unchecked
        /// gives false.
        /// </summary>
        public bool IsStandstillWindowTimeoutEnabled
        {
            get {return StandstillWindowActivatorViewModel.IsChecked && StandstillWindowTimeoutActivatorViewModel.IsChecked;}
        }

        /// <summary>
        /// Returns an empty string until ConnectStandstillWindow has found the entry, and the three
        /// label properties below follow the same rule for their own entries. The edit fields have
        /// ShowLabel set to false, so these properties supply the text.
        /// </summary>
        public string StandstillWindowLabel
        {
            get {string label = string.Empty;
                 if (_standstillWindowParameterEntry != null)
                     label = _standstillWindowParameterEntry.Label;
                 return label;}
        }

        public string StandstillWindowTimeLabel
        {
            get {string label = string.Empty;
                 if (_standstillWindowTimeParameterEntry != null)
                     label = _standstillWindowTimeParameterEntry.Label;
                 return label;}
        }

        public string PositionWindowLabel
        {
            get {string label = string.Empty;
                 if (_positionWindowParameterEntry != null)
                     label = _positionWindowParameterEntry.Label;
                 return label;}
        }

        public string PositionWindowTimeLabel
        {
            get {string label = string.Empty;
                 if (_positionWindowTimeParameterEntry != null)
                     label = _positionWindowTimeParameterEntry.Label;
                 return label;}
        }

        #endregion


        #region IUiElementViewModel implementation

        public override bool Initialize(object source, UiElementInitializeMode mode)
        {
            bool isInitialized = true;

            // Connection happens only in Minimized mode. In any other mode isInitialized stays
            // true and the result is base.Initialize alone.
            if (mode == UiElementInitializeMode.Minimized)
            {
                SetHelpId(48, HelpIdDefinitionsDevice.HelpTargetWizardStartup, HelpIdDefinitionsDevice.HelpSubTargetWizardStartupWindows, 0);
                isInitialized = ConnectViewModelsWithParameters();
            }

            // When neither main window connects, && skips base.Initialize and the method returns
            // false.
            return isInitialized && base.Initialize(source, mode);
        }

        #endregion


        #region Init

        private void InitAutomationId()
        {
            AutomationId = "Windows";
        }

        private void InitLabelDescription()
        {
            Label = (string)ResourceDictionary[ResourceKeys.LabelWindowsKey];
            Description = (string)ResourceDictionary[ResourceKeys.DescriptionStandstillPage];
        }

        private void InitSectorTwo()
        {
            DescriptionTwo = (string)ResourceDictionary[ResourceKeys.DescriptionPositionPage];
            IsSectorTwoVisible = true;
        }

        //if the parameterEdit viewmodel is load & initialize successfully, load the parameter to initial the value and extended range
        private bool InitValidModelData(ParameterEditViewModel parameterEditViewModel)
        {
            // An edit view model that reports itself invalid yields false without loading any
            // data, which in turn makes Show return false.
            bool bResult = false;
            if (parameterEditViewModel.IsValid)
                bResult = parameterEditViewModel.InitModelData();
            return bResult;
        }

        private void InitStandstillWindowActivatorViewModel()
        {
            // Does nothing when the entry was not found. Otherwise it registers the entry with the
            // range maximum and the parameter default, in the same argument slots where the
            // position activator passes its disable and default constants. The subscription keeps
            // IsStandstillWindowTimeoutEnabled current.
            if (_standstillWindowParameterEntry != null)
            {
                long valueMin = 0;
                long valueMax = 0;
                long defaultValue = 0;
                string defaultMessage = String.Empty;

                _standstillWindowParameterEntry.GetDefaultValue<long>(ref defaultValue, ref defaultMessage);
                _standstillWindowParameterEntry.GetRange<long>(ref valueMin, ref valueMax);

                StandstillWindowActivatorViewModel.InitMainModel((string)ResourceDictionary[ResourceKeys.LabelUseStandstillWindowDuringTransition], _standstillWindowParameterEntry.Index, _standstillWindowParameterEntry.SubIndex);
                StandstillWindowActivatorViewModel.AddModel(_standstillWindowParameterEntry, valueMax, defaultValue);
                StandstillWindowActivatorViewModel.CheckedStateChanged += OnStandstillWindowActivatorCheckedStateChanged;
            }
        }

        private void InitStandstillWindowTimeoutActivatorViewModel()
        {
            if (_standstillWindowTimeoutParameterEntry != null)
            {
                long valueMin = 0;
                long valueMax = 0;
                long defaultValue = 0;
                string defaultMessage = String.Empty;

                _standstillWindowTimeoutParameterEntry.GetDefaultValue<long>(ref defaultValue, ref defaultMessage);
                _standstillWindowTimeoutParameterEntry.GetRange<long>(ref valueMin, ref valueMax);

                // Unlike the standstill activator, the checkbox caption here is the parameter's
                // own label rather than a resource string.
                StandstillWindowTimeoutActivatorViewModel.InitMainModel(_standstillWindowTimeoutParameterEntry.Label, _standstillWindowTimeoutParameterEntry.Index, _standstillWindowTimeoutParameterEntry.SubIndex);
                StandstillWindowTimeoutActivatorViewModel.AddModel(_standstillWindowTimeoutParameterEntry, valueMax, defaultValue);
                StandstillWindowTimeoutActivatorViewModel.CheckedStateChanged += OnStandstillWindowTimeoutActivatorCheckedStateChanged;
            }
        }

        private void InitPositionWindowActivatorViewModel()
        {
            if (_positionWindowParameterEntry != null)
            {
                // These match DisableValue and MaxValue in PositionWindowModel and are not read
                // from the entry, so changing one place requires changing the other.
                const long disableValue = 4294967295;
                const long defaultValue = 2147483647;

                PositionWindowActivatorViewModel.InitMainModel((string)ResourceDictionary[ResourceKeys.LabelUsePositionWindowForTargetReached], _positionWindowParameterEntry.Index, _positionWindowParameterEntry.SubIndex);
                // The activator receives the raw entry, not the wrapping PositionWindowModel.
                PositionWindowActivatorViewModel.AddModel(_positionWindowParameterEntry, disableValue, defaultValue);
            }
        }

        #endregion


        #region IWizardPageViewModel implementation

        public override bool Show()
        {
            // Uses & instead of &&, so every view model loads its data even after an earlier one
            // fails. The result is true only when base.Show and all eight loads succeed.
            return base.Show() & StandstillWindowActivatorViewModel.InitModelData() & InitValidModelData(StandstillWindowViewModel) & InitValidModelData(StandstillWindowTimeViewModel) & StandstillWindowTimeoutActivatorViewModel.InitModelData() & InitValidModelData(StandstillWindowTimeoutViewModel) & PositionWindowActivatorViewModel.InitModelData() & InitValidModelData(PositionWindowViewModel) & InitValidModelData(PositionWindowTimeViewModel);
        }

        #endregion


        #region Commands

        private ParameterEditViewModel CreateParameterEditViewModel()
        {
            // Labels are turned off here because the page exposes the texts through its own label
            // properties.
            ParameterEditViewModel parameterEditViewModel = new ParameterEditViewModel() { ShowLabel = false };
            parameterEditViewModel.InitParent(this, false);
            return parameterEditViewModel;
        }

        private bool ConnectViewModelsWithParameters()
        {
            bool isConnected = false;

            // Each main window is connected before its time and timeout parameters, and only the
            // two main results decide success. Example: standstill found and position window
            // missing gives true, with the position sector and second description hidden.
            IsStandstillWindowVisible = ConnectStandstillWindow();
            ConnectStandstillWindowTime();
            ConnectStandstillWindowTimeout();
            IsPositionWindowVisible = ConnectPositionWindow();
            ConnectPositionWindowTime();

            if (IsPositionWindowVisible || IsStandstillWindowVisible)
                isConnected = true;

            return isConnected;
        }

        private bool ConnectStandstillWindow()
        {
            bool parameterIsAvailable = false;
            // Standstill parameters come from DcsDeviceDrive, while the position parameters below
            // come from DcsCanOpenDrive.
            DcsDeviceDrive dcsDriveMain = AxisInfo.DcsDeviceDrive;
            if (SearchParameter(dcsDriveMain.StandstillWindow.Index, dcsDriveMain.StandstillWindow.SubIndex, out _standstillWindowParameterEntry))
            {
                // Visibility follows InitModel's result, not just the search. The activator is
                // still set up whenever the entry is found, even if InitModel fails.
                parameterIsAvailable = StandstillWindowViewModel.InitModel(_standstillWindowParameterEntry);
                InitStandstillWindowActivatorViewModel();
            }

            return parameterIsAvailable;
        }

        private void ConnectStandstillWindowTime()
        {
            DcsDeviceDrive dcsDriveMain = AxisInfo.DcsDeviceDrive;
            if (SearchParameter(dcsDriveMain.StandstillWindowTime.Index, dcsDriveMain.StandstillWindowTime.SubIndex, out _standstillWindowTimeParameterEntry))
            {
                StandstillWindowTimeViewModel.InitModel(_standstillWindowTimeParameterEntry);
            }
        }

        private void ConnectStandstillWindowTimeout()
        {
            DcsDeviceDrive dcsDriveMain = AxisInfo.DcsDeviceDrive;
            if (SearchParameter(dcsDriveMain.StandstillWindowTimeout.Index, dcsDriveMain.StandstillWindowTimeout.SubIndex, out _standstillWindowTimeoutParameterEntry))
            {
                StandstillWindowTimeoutViewModel.InitModel(_standstillWindowTimeoutParameterEntry);
                InitStandstillWindowTimeoutActivatorViewModel();
            }
        }

        private bool ConnectPositionWindow()
        {
            bool parameterIsAvailable = false;
            DcsCanOpenDrive dcsDriveMain = AxisInfo.DcsCanOpenDrive;
            if (SearchParameter(dcsDriveMain.PositionWindow.Index, dcsDriveMain.PositionWindow.SubIndex, out _positionWindowParameterEntry))
            {                              
                // Wrapping the entry gives the edit field PositionWindowModel's 0 to 2147483647
                // range and its 4294967295 extended value in place of the entry's own range.
                _positionWindowModel = new PositionWindowModel { SourceParameterModel = _positionWindowParameterEntry };
                parameterIsAvailable = PositionWindowViewModel.InitModel(_positionWindowModel);  // parameterEntry has to be changed, because the extended range of PositionWindow doesn't have 4294967295
                InitPositionWindowActivatorViewModel();
            }

            return parameterIsAvailable;
        }

        private void ConnectPositionWindowTime()
        {
            DcsCanOpenDrive dcsDriveMain = AxisInfo.DcsCanOpenDrive;
            if (SearchParameter(dcsDriveMain.PositionWindowTime.Index, dcsDriveMain.PositionWindowTime.SubIndex, out _positionWindowTimeParameterEntry))
            {
                PositionWindowTimeViewModel.InitModel(_positionWindowTimeParameterEntry);
            }
        }

        /// <summary>
        /// Both handlers only announce IsStandstillWindowTimeoutEnabled, whose value depends on
        /// both checkboxes.
        /// </summary>
        private void OnStandstillWindowActivatorCheckedStateChanged(object sender, EventArgs eventArgs)
        {
            OnPropertyChanged("IsStandstillWindowTimeoutEnabled");
        }

        private void OnStandstillWindowTimeoutActivatorCheckedStateChanged(object sender, EventArgs eventArgs)
        {
            OnPropertyChanged("IsStandstillWindowTimeoutEnabled");
        }

        #endregion
    }
}
