/*
 * Runs the CAN wizard: the constructor creates the page data, takes the axis, controller and
 * terminology mode from the dialog view model, and keeps the wizard label in step with the axis
 * label. Initialize in Minimized mode loads a parameter dictionary from the axis, reads a fresh
 * CAN configuration from it, and hands the axis, dictionary and configuration to the page data
 * before the base class initializes. Release in Minimized mode releases the page data first and
 * then returns the dictionary to the axis. Save needs a successful Initialize, because the
 * configuration it writes is built from the loaded dictionary.
 */
using CommonNetLib.Common;
using static CommonNetLib.Common.ResourceDictionaries;
using CommonNetLib.Controls.WaitCursor;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;
using CommonNetLib.DashboardFramework.Wizards.BaseClasses;
using CommonNetLib.DashboardFramework.Wizards.BaseClasses.Header;
using CommonNetLib.DashboardFramework.Wizards.BaseClasses.PageGroups;
using CommonNetLib.DashboardFramework.Wizards.BaseClasses.Pages;
using CommonNetLib.DashboardFramework.Wizards.CanWizard.Configuration;
using CommonNetLib.DashboardFramework.Wizards.CanWizard.Dialogs;
using CommonNetLib.DashboardFramework.Wizards.CanWizard.PageData;
using CommonNetLib.DialogViews.CanWizard;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile;
using CommonNetLib.ManagedProxy.StatusManager.Definitions;
using CommonNetLib.MvvmFramework.Commands;
using CommonNetLib.Themes;
using System;
using System.Windows.Input;

namespace CommonNetLib.DashboardFramework.Wizards.CanWizard
{
    public class CanWizardViewModel : WizardViewModel
    {
        /// <summary>
        /// Page data is created first; a null dialog view model leaves Axis unset, so no label is
        /// copied and no LabelChanged handler is attached.
        /// </summary>
        public CanWizardViewModel(CanWizardDialogViewModel wizardDialogViewModel)
            : base()
        {
            CreatePageData();
            InitCanDialogViewModel(wizardDialogViewModel);
        }

        /// <summary>
        /// Joins two resource strings with a single space between them.
        /// </summary>
        public string NavigationTreeLabel
        {
            get
            {
                return string.Format("{0} {1}", ResourceDictionary[ResourceKeys.LabelCanOpen],
                                                ResourceDictionary[ResourceKeys.LabelSteps]);
            }
        }

        public ICommand ToggleSideBarVisibility
        {
            // Created on first access and cached; its can-execute delegate always returns true.
            get { return _toggleSideBarVisibility ?? (_toggleSideBarVisibility = new DelegateCommand(OnToggleSideBarVisibility, () => true)); }
        }

        public CanWizardDialogViewModel WizardDialogViewModel { get; private set; }

        public ManagedProxy.ConfigurationFile.EddFile.ParameterDictionaryProxy ParameterDictionary { get; private set; }

        /// <summary>
        /// Returns the cached configuration when there is one, otherwise builds one lazily once
        /// both Axis and ParameterDictionary exist, and returns null before that; unlike
        /// LoadCanConfiguration, this path does not call Read.
        /// </summary>
        public CanConfiguration CanConfiguration
        {
            get
            {
                CanConfiguration canConfiguration = null;
                if (_canConfiguration != null)
                {
                    canConfiguration = _canConfiguration;
                }
                else if (Axis != null && ParameterDictionary != null)
                {
                    _canConfiguration = new CanConfiguration(Axis, ParameterDictionary);
                    canConfiguration = _canConfiguration;
                }
                return canConfiguration;
            }
        }

        private void OnToggleSideBarVisibility()
        {
            if (SideBar.IsVisible) 
                SideBar.Hide();
            else 
                SideBar.Show();
        }

        /// <summary>
        /// Attached in InitLabel, so the wizard label follows later renames of the axis.
        /// </summary>
        private void OnLabelChanged(object sender, LabelChangedEventArgs e)
        {
            Label = e.Label;
        }

        private void CreatePageData()
        {
            PageData = new CanWizardPageDataModel();
        }

        /// <summary>
        /// With a null Axis the dictionary is left as it was, so the result then only tells whether
        /// an earlier dictionary is still held.
        /// </summary>
        private bool LoadParameterDictionary()
        {
            if (Axis != null)
                ParameterDictionary = Axis.CreateParameterDictionary();

            return (ParameterDictionary != null);
        }

        /// <summary>
        /// The out value is always assigned; the result is true only when a dictionary exists and
        /// it returns a first entry.
        /// </summary>
        private bool GetFirstParameter(out ManagedProxy.ConfigurationFile.EddFile.ParameterDictionary.ParameterEntryProxy parameterEntry)
        {
            bool parameterEntryValid = false;
            if (ParameterDictionary != null)
            {
                parameterEntry = ParameterDictionary.GetFirstParameter();
                if (parameterEntry != null)
                    parameterEntryValid = true;
            }
            else
            {
                parameterEntry = null;
            }
            return parameterEntryValid;
        }

        /// <summary>
        /// WizardDialogViewModel is only replaced by a non-null argument; the axis copy must come
        /// before InitLabel, which reads Axis.
        /// </summary>
        private void InitCanDialogViewModel(CanWizardDialogViewModel wizardDialogViewModel)
        {
            if (wizardDialogViewModel != null)
            {
                WizardDialogViewModel = wizardDialogViewModel;
            }
            InitControllerAxis();
            InitLabel();
        }

        private void InitLabel()
        {
            if (Axis != null)
            {
                Label = Axis.Label;
                Axis.LabelChanged += OnLabelChanged;
            }
        }

        private void InitControllerAxis()
        {
            if (WizardDialogViewModel != null)
            {
                Axis = WizardDialogViewModel.Axis;
                Controller = WizardDialogViewModel.Controller;
                TerminologyMode = WizardDialogViewModel.TerminologyMode;
            }
        }

        /// <summary>
        /// The dictionary has to exist before the configuration is built from it, so the
        /// configuration step runs only after the dictionary loaded.
        /// </summary>
        private bool Load()
        {
            bool ok = LoadParameterDictionary();

            if (ok) 
                ok = LoadCanConfiguration();

            return ok;
        }

        /// <summary>
        /// Online, Info, Warning and Error all count as connected. Paused is checked by actually
        /// reading the first dictionary entry online through a temporary parameter. Any other
        /// status, or a missing status manager, gives false.
        /// </summary>
        private bool IsDeviceOnline() 
        {
            bool success = false;

            if (Axis?.StatusManager != null)
            {
                CommunicationStatus status = Axis.StatusManager.CommunicationStatus;

                switch(status)
                {
                    case CommunicationStatus.Paused: 
                        ManagedProxy.ConfigurationFile.EddFile.ParameterDictionary.ParameterEntryProxy parameterEntry;
                        if (GetFirstParameter(out parameterEntry))
                        {
                            ManagedProxy.ConfigurationFile.EddFile.ParameterDictionary.ParameterEntryProxy parameter = Axis.CreateParameter(parameterEntry.Index, parameterEntry.SubIndex);
                            if (parameter != null)
                            {
                                success = Axis.ReadParameter(parameter, ManagedProxy.ParameterViewConnectionManager.Definitions.ReadAccessMode.Online);
                                // The temporary parameter is deleted whether or not the read
                                // succeeded.
                                Axis.DeleteParameter(parameter);
                            }
                        }
                        break;
                    case CommunicationStatus.Online:
                    case CommunicationStatus.Info:
                    case CommunicationStatus.Warning:
                    case CommunicationStatus.Error:
                        success = true;
                        break;
                }
            }
            return success;
        }

        /// <summary>
        /// Returns true only when both writing and saving succeed. An unreachable device shows the
        /// no-connection error and returns false; invalid pages show their own dialog in
        /// CheckAllPagesState and skip the write. ClearDevice runs after any write attempt, even a
        /// failed one, while the wait cursor is still shown.
        /// </summary>
        public bool Save()
        {
            bool saved = false;

            if (IsDeviceOnline())
            {
                using (new WaitCursor())
                {
                    if (CheckAllPagesState())
                    {
                        saved = WriteAllParameters();
                        // Saving on the axis is attempted only after every parameter was written.
                        if (saved)
                            saved = SaveAllParameters();

                        ClearErrors();
                    }
                }
            }
            else
            {
                CanWizardMessageDialog.ShowErrorNoConnection(this);
            }
            return saved;
        }

        /// <summary>
        /// Always replaces the cached configuration with a new instance, so the getter afterwards
        /// returns this freshly read one; the result is whatever Read returns.
        /// </summary>
        private bool LoadCanConfiguration()
        {
            _canConfiguration = new CanConfiguration(Axis, ParameterDictionary);
            return _canConfiguration.Read();
        }

        /// <summary>
        /// A failed save, including the case of a null Axis, shows a warning built from three
        /// resource strings: message, reason and solution.
        /// </summary>
        private bool SaveAllParameters()
        {
            bool saved = false;

            if (Axis != null)
                saved = Axis.SaveAllParameters(false, true);

            // In case that the saving failed a message must be shown.
            if (!saved)
            {
                string msg = (string)ResourceDictionary[ResourceKeys.MsgFailedSaveAllParameters];
                string reason = (string)ResourceDictionary[ResourceKeys.ReasonFailedSaveAllParameters];
                string solution = (string)ResourceDictionary[ResourceKeys.SolutionCanFailedSaveAllParameters];
                CanWizardMessageDialog.ShowWarning(this, msg, reason, solution);
            }
            return saved;
        }

        private void ClearErrors()
        {
            Axis?.ClearDevice();
        }
        
        /// <summary>
        /// A null PageData returns false without a dialog. The break only leaves the inner loop,
        /// but the flag stays false, so the error dialog is still shown only once.
        /// </summary>
        private bool CheckAllPagesState()
        {
            bool allPagesOk = false;

            if (PageData != null)
            {
                allPagesOk = true;

                foreach (WizardPageGroupViewModel wizardPageGroupViewModel in PageData.PageGroupItems)
                {
                    foreach (WizardPageViewModel wizardPageViewModel in wizardPageGroupViewModel.PageItems)
                    {
                        if (!wizardPageViewModel.IsValid) 
                        { 
                            allPagesOk = false; 
                            break;
                        }
                    }
                }

                if (!allPagesOk) 
                    CanWizardMessageDialog.Show(this);
            }

            return allPagesOk;
        }

        private bool WriteAllParameters()
        {
            return CanConfiguration.WriteAllParameters();
        }

        private void ReleaseCanParameterDictionary()
        {
            ReleaseParameterDictionary();
        }

        /// <summary>
        /// The dictionary reference is cleared only when the axis accepts the release; otherwise it
        /// is kept.
        /// </summary>
        private void ReleaseParameterDictionary()
        {
            if (Axis != null && ParameterDictionary != null)
            {
                if (Axis.ReleaseParameterDictionary(ParameterDictionary)) 
                    ParameterDictionary = null;
            }
        }

        /// <summary>
        /// Only Minimized mode loads anything; in other modes success stays false and the
        /// &amp;&amp; short-circuits, so base.Initialize is not called at all. For Minimized, the
        /// result is the base result only when Load and InitializePageData both returned true.
        /// </summary>
        public override bool Initialize(object source, UiElementInitializeMode mode)
        {
            bool success = false;

            if (mode == UiElementInitializeMode.Minimized)
            {
                if (Load())
                    success = InitializePageData(source, mode);
            }
            return (success && base.Initialize(source, mode));
        }

        /// <summary>
        /// A null PageData counts as success. Axis and dictionary go to any page data, but the CAN
        /// configuration and module initialization only happen for a CanWizardPageDataModel; here
        /// CanConfiguration returns the instance Load just read.
        /// </summary>
        private bool InitializePageData(object source, UiElementInitializeMode mode)
        {
            bool success = true;
            if (PageData != null)
            {
                PageData.InitAxis(Axis);
                PageData.InitParameterDictionary(ParameterDictionary);

                CanWizardPageDataModel canWizardPageData = PageData as CanWizardPageDataModel;
                if (canWizardPageData != null)
                {
                    // Initialize different module specific values
                    canWizardPageData.InitCanConfiguration(CanConfiguration);

                    success = canWizardPageData.Initialize(source, mode);
                }
            }
            return success;
		}

        /// <summary>
        /// Page data is released before its dictionary is handed back; base.Release runs in every
        /// mode.
        /// </summary>
        public override bool Release(object source, UiElementInitializeMode mode)
        {
            if (mode == UiElementInitializeMode.Minimized)
            {
                ReleasePageData(mode);
                ReleaseCanParameterDictionary();
            }
            return base.Release(source, mode);
        }

        private void ReleasePageData(UiElementInitializeMode mode)
        {
            PageData?.Release(mode);
        }

        /// <summary>
        /// The wizard header is hidden after the base shows the wizard; the base result is returned
        /// unchanged.
        /// </summary>
        public override bool Show()
        {
            bool success = base.Show();

            WizardHeaderViewModel header = Header;
            header?.Hide();

            return success;
        }

        /// <summary>
        /// Filled by LoadCanConfiguration or lazily by the CanConfiguration getter; nothing here
        /// resets it.
        /// </summary>
        private CanConfiguration _canConfiguration;
        private System.Windows.Input.ICommand _toggleSideBarVisibility;
    }
}
