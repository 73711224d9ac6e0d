/*
 * Builds the back-EMF observer page of the regulation wizard from two child view models: a control
 * loop view model and a recorder panel view model. Both use the same fixed sensorless and back-EMF
 * observer types. On a Minimized initialize, the control loop is set up first, because the
 * recorder panel is built from the test signal view model that the control loop exposes. The page
 * then subscribes to the data recorder's ConfigurationChanged event, so that configuration changes
 * rebuild the panel while the page is enabled. A Minimized release removes that subscription
 * again.
 */
using CommonNetLib.Common;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;
using CommonNetLib.DashboardFramework.Wizards.RegulationWizard.Pages.BackEmf.Configuration;
using CommonNetLib.DashboardFramework.Wizards.RegulationWizard.Pages.BackEmf.Plot;
using CommonNetLib.HelpFramework;
using CommonNetLib.ManagedProxy.DataRecorderManager;
using CommonNetLib.ManagedProxy.RegulationTuningManager;
using CommonNetLib.ManagedProxy.RegulationTuningManager.Definitions;
using CommonNetLib.Themes;

namespace CommonNetLib.DashboardFramework.Wizards.RegulationWizard.Pages.BackEmf
{
    public class BackEmfPageViewModel : RegulationWizardPageViewModel
    {
        /// <summary>
        /// These constants are passed to both children, but the recorder panel receives only the
        /// system and controller types, not the design type.
        /// </summary>
        private const TuningSystemTypes SystemType = TuningSystemTypes.Sensorless;
        private const TuningControllerTypes ControllerType = TuningControllerTypes.BackEmfObserver;
        private const TuningControllerDesignTypes ControllerDesignType = TuningControllerDesignTypes.BackEmfObserver;
        private BackEmfControlLoopViewModel _backEmfControlLoopViewModel;
        private BackEmfRecorderPanelViewModel _recorderPanelViewModel;

        /// <summary>
        /// The label and help target are set here, and the children are built later in Initialize.
        /// </summary>
        public BackEmfPageViewModel()
        {
            InitLabelDescription();
            SetAfterInitVisibility(UiElementInitializeMode.Minimized);
            SetHelpId(HelpIdDefinitionsDevice.HelpTargetWizardRegulationTuning,
                HelpIdDefinitionsDevice.HelpSubTargetWizardRegulationTuningBackEmfObserver);
        }

        private BackEmfControlLoopViewModel CreateBackEmfControlLoopViewModel()
        {
            var backEmfControlLoopViewModel = new BackEmfControlLoopViewModel
            {
                SystemType = SystemType,
                ControllerType = ControllerType,
                ControllerDesignType = ControllerDesignType
            };
            backEmfControlLoopViewModel.InitParent(this);
            return backEmfControlLoopViewModel;
        }

        public BackEmfControlLoopViewModel BackEmfControlLoopViewModel
        {
            // The child is created lazily on first access and parented to this page, so the getter
            // never returns null.
            get { return _backEmfControlLoopViewModel ?? (_backEmfControlLoopViewModel = CreateBackEmfControlLoopViewModel()); }
        }

        public BackEmfRecorderPanelViewModel RecorderPanelViewModel
        {
            get { return _recorderPanelViewModel; }
            set
            {
                _recorderPanelViewModel = value;
                // The change is raised even when the new value is null, so bound views drop the
                // old panel.
                OnPropertyChanged("RecorderPanelViewModel");
            }
        }

        public override bool Initialize(object source, UiElementInitializeMode mode)
        {
           // Only Minimized mode builds the children; other modes go straight to the base
           // initialization.
           if (mode == UiElementInitializeMode.Minimized)
            {
                // Must run before InitializeRecorderPanel, because the panel takes its test signal
                // view model from this control loop.
                InitializeControlLoopViewModel(source, mode);
                InitializeRecorderPanel(source, mode);
            }

            return base.Initialize(source, mode);
        }

        /// <summary>
        /// Mirrors Initialize: the recorder configuration handler is removed on a Minimized release,
        /// so the manager no longer holds this page.
        /// </summary>
        public override bool Release(object source, UiElementInitializeMode mode)
        {
            // The null-conditional chain makes a release without an axis or tuning manager skip
            // the unsubscribe and go straight to the base.
            var dataRecorderManager = Axis?.RegulationTuningManager?.DataRecorderManager;
            if ((mode == UiElementInitializeMode.Minimized) && (dataRecorderManager != null))
            {
                dataRecorderManager.ConfigurationChanged -= DataRecorderManagerOnConfigurationChanged;
            }

            return base.Release(source, mode);
        }

        public override bool Show()
        {
            if (BackEmfControlLoopViewModel != null)
            {
                BackEmfControlLoopViewModel.Show();
            }
            // The panel is null when there was no axis or tuning manager, or when the control loop
            // had no test signal view model.
            if (RecorderPanelViewModel != null)
            {
                RecorderPanelViewModel.Show();
            }
            return base.Show();
        }

        public override bool Hide()
        {
            // Only the control loop child is hidden here; the recorder panel's Hide is not called.
            if (BackEmfControlLoopViewModel != null)
            {
                BackEmfControlLoopViewModel.Hide();
            }
            return base.Hide();
        }

        private void InitLabelDescription()
        {
            Label = (string)ResourceDictionaries.ResourceDictionary[ResourceKeys.LabelBackEmfMode];
            // Unlike the label, the description is a fixed literal rather than a resource lookup.
            Description = "Description BackEmf";
        }

        private void InitializeControlLoopViewModel(object source, UiElementInitializeMode mode)
        {
            if (BackEmfControlLoopViewModel != null)
            {
                // The child gets the axis's tuning manager before its own Initialize runs.
                BackEmfControlLoopViewModel.RegulationTuningManager = Axis.RegulationTuningManager;
                BackEmfControlLoopViewModel.Initialize(source, mode);
            }
        }

        private BackEmfRecorderPanelViewModel CreateBackEmfRecorderPanelViewModel(RegulationTuningManagerProxy tuningManager, DataRecorderManagerProxy dataRecorderManager)
        {
            BackEmfRecorderPanelViewModel backEmfSpeedGraphsViewModel = null;
            var testSignalViewModel = GetTestSignalViewModel();
            // Without a test signal view model, no panel is created and null is returned.
            if (testSignalViewModel != null)
            {
                backEmfSpeedGraphsViewModel = new BackEmfRecorderPanelViewModel(tuningManager, dataRecorderManager)
                {
                    SystemType = SystemType,
                    ControllerType = ControllerType,
                    TestSignalViewModel = testSignalViewModel
                };
                backEmfSpeedGraphsViewModel.InitParent(this);
            }
            return backEmfSpeedGraphsViewModel;
        }

        private void InitializeRecorderPanel(object source, UiElementInitializeMode mode)
        {
            if ((Axis != null) && (Axis.RegulationTuningManager != null))
            {
                var tuningManager = Axis.RegulationTuningManager;
                if (tuningManager != null)
                {
                    var dataRecorderManager = tuningManager.DataRecorderManager;
                    // The returned value may be null; the subscription below is still made.
                    RecorderPanelViewModel = CreateBackEmfRecorderPanelViewModel(tuningManager, dataRecorderManager);

                    // Every later change of recorder configuration rebuilds the panel view; the
                    // handler is removed before it is added, so it is attached only once.
                    dataRecorderManager.ConfigurationChanged -= DataRecorderManagerOnConfigurationChanged;
                    dataRecorderManager.ConfigurationChanged += DataRecorderManagerOnConfigurationChanged;

                    if (RecorderPanelViewModel != null)
                    {
                        RecorderPanelViewModel.Initialize(source, mode);
                    }
                }
            }
        }

        private TestSignalViewModel GetTestSignalViewModel()
        {
            var testSignalViewModel = (TestSignalViewModel) null;
            if (BackEmfControlLoopViewModel != null)
            {
                testSignalViewModel = BackEmfControlLoopViewModel.TestSignalViewModel;
            }
            return testSignalViewModel;
        }

        private void DataRecorderManagerOnConfigurationChanged(object sender, GenericEventArgs<string> genericEventArgs)
        {
            // While the page is disabled, configuration changes are ignored; Reinitialize itself
            // marshals the rebuild onto the dispatcher captured at panel initialization.
            if (IsEnabled)
            {
                if (RecorderPanelViewModel != null)
                {
                    RecorderPanelViewModel.Reinitialize();
                }
            }
        }
    }
}
