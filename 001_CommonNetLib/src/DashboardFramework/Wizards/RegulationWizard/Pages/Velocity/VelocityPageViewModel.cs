/*
 * Builds the velocity step of the regulation tuning wizard. On a minimized Initialize it reads the
 * drive's velocity control structure online and maps it to a controller type. It then builds the
 * matching control loop view model (low-pass filter, observer or inactive), followed by a recorder
 * panel whose enabled state and fixed scaling come from that loop's test signal. The page listens
 * to the data recorder manager, so the panel is reinitialized when the recording configuration
 * changes, and it drops that subscription on a minimized Release. Show and Hide are forwarded to
 * the child view models, and the tooltip picture follows IsDualLoopActive.
 */
using System.ComponentModel;
using CommonNetLib.CommunicationModel.Definitions;
using CommonNetLib.Common;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;
using CommonNetLib.DashboardFramework.Wizards.RegulationWizard.Pages.Velocity.Configuration;
using CommonNetLib.DashboardFramework.Wizards.RegulationWizard.Pages.Velocity.Plot;
using CommonNetLib.HelpFramework;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.ParameterDictionary;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager.Definitions;
using CommonNetLib.ManagedProxy.RegulationTuningManager;
using CommonNetLib.ManagedProxy.RegulationTuningManager.Definitions;
using CommonNetLib.Themes;
using CommonNetLib.ManagedProxy.DataRecorderManager;

namespace CommonNetLib.DashboardFramework.Wizards.RegulationWizard.Pages.Velocity
{
    public class VelocityPageViewModel: RegulationWizardPageViewModel
    {
        #region constants

        /// <summary>
        /// Fixed system type handed to both the control loop view model and the recorder panel view
        /// model.
        /// </summary>
        private const TuningSystemTypes SystemType = TuningSystemTypes.SingleLoopMechanical;

        #endregion

        //
        // Attributes
        private VelocityControlLoopViewModel _velocityControlLoopViewModel;

        // Recorder
        private VelocityRecorderPanelViewModel _recorderPanelViewModel;

        // parameters
        private ParameterEntryProxy _controlStructureParameter;
        /// <summary>
        /// Member of _controlStructureParameter that holds the velocity control structure. The
        /// whole entry is read online, and this member then supplies the value.
        /// </summary>
        private ParameterStructVariableProxy _velocityControlStructureParameter;

        //
        // Constructors
        public VelocityPageViewModel()
        {
            // init content
            InitLabelDescription();
            // The tooltip picture is chosen here and chosen again whenever IsDualLoopActive
            // changes, through the handler registered below.
            InitTooltip();

            // init after view default state
            SetAfterInitVisibility(UiElementInitializeMode.Minimized, false);

            // register for help
            SetHelpId(48,
                      HelpIdDefinitionsDevice.HelpTargetWizardRegulationTuning,
                      HelpIdDefinitionsDevice.HelpSubTargetWizardRegulationTuningVelocity,
                      0);

            // register to common properties
            PropertyChanged += OnPropertyChanged;
        }

        //
        // Properties

        public VelocityControlLoopViewModel VelocityControlLoopViewModel
        {
            // Built on first read from whatever ControllerType holds at that moment. A non-null
            // result is cached for later reads. A null result from an unmatched ControllerType is
            // retried on the next read. InitControllerType therefore has to run before anything
            // reads this property.
            get { return _velocityControlLoopViewModel ?? (_velocityControlLoopViewModel = CreateVelocityControlLoopViewModel()); }
        }

        public VelocityRecorderPanelViewModel RecorderPanelViewModel
        {
            get { return _recorderPanelViewModel; }
            set
            {
                _recorderPanelViewModel = value;
                OnPropertyChanged("RecorderPanelViewModel");
            }
        }

        /// <summary>
        /// Set only by InitControllerType, and copied into both child view models when they are
        /// created.
        /// </summary>
        private TuningControllerTypes ControllerType { get; set; }

        //
        // wiring methods
        public override bool Initialize(object source, UiElementInitializeMode mode)
        {
            // Order matters here. The controller type decides which loop view model is built, and
            // the recorder panel takes its test signal from that loop view model, so the loop must
            // exist before the panel. Other modes only reach the base class.
            if (mode == UiElementInitializeMode.Minimized)
            {
                InitControllerType();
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
            DataRecorderManagerProxy dataRecorderManager = Axis?.RegulationTuningManager?.DataRecorderManager;
            if ((mode == UiElementInitializeMode.Minimized) && (null != dataRecorderManager))
            {
                dataRecorderManager.ConfigurationChanged -= DataRecorderManagerOnConfigurationChanged;
            }

            return base.Release(source, mode);
        }

        public override bool Show()
        {
            // Reading VelocityControlLoopViewModel here creates it if it does not exist yet, using
            // the current ControllerType.
            if (VelocityControlLoopViewModel != null)
            {
                VelocityControlLoopViewModel.Show();
            }

            if (RecorderPanelViewModel != null)
            {
                RecorderPanelViewModel.Show();
            }

            return base.Show();
        }

        /// <summary>
        /// Handler on this page's own PropertyChanged, registered in the constructor. Only a change
        /// of IsDualLoopActive matters, and it swaps the tooltip picture.
        /// </summary>
        private void OnPropertyChanged(object sender, PropertyChangedEventArgs arg)
        {
            if (arg.PropertyName == "IsDualLoopActive")
            {
                InitTooltip();
            }
        }

        public override bool Hide()
        {
            if (VelocityControlLoopViewModel != null)
            {
                VelocityControlLoopViewModel.Hide();
            }

            return base.Hide();
        }

        private void InitLabelDescription()
        {
            Label = (string)ResourceDictionaries.ResourceDictionary[ResourceKeys.LabelVelocityMode];
            Description = "Description Velocity";
        }

        private void InitTooltip()
        {
            // Dual-loop and single-loop layouts use different pictures of the velocity loop; the
            // tooltip is made visible in both cases.
            if (true == IsDualLoopActive)
            {
                TooltipImage = "pack://application:,,,/ResourcesNetLib;component/Resources/pic/dual_loop_main_velocity.png";
            }
            else
            {
                TooltipImage = "pack://application:,,,/ResourcesNetLib;component/Resources/pic/single_loop_main_velocity.png";
            }
            IsTooltipVisible = true;
        }

        private void InitializeControlLoopViewModel(object source, UiElementInitializeMode mode)
        {
            // Axis must be set by now, because its connection manager and tuning manager are
            // copied onto the loop view model before that view model initializes itself.
            if (null != VelocityControlLoopViewModel)
            {
                VelocityControlLoopViewModel.Axis = Axis;
                VelocityControlLoopViewModel.ConnectionManager = Axis.ConnectionManager;
                VelocityControlLoopViewModel.RegulationTuningManager = Axis.RegulationTuningManager;

                VelocityControlLoopViewModel.Initialize(source,
                                                        mode);
            }
        }

        /// <summary>
        /// The test signal is taken from the loop view model at creation. With an inactive loop it
        /// is null, so the panel starts disabled.
        /// </summary>
        private VelocityRecorderPanelViewModel CreateVelocityRecorderPanelViewModel(RegulationTuningManagerProxy regulationTuningManager, DataRecorderManagerProxy dataRecorderManager)
        {
            VelocityRecorderPanelViewModel recorderPanel =
                new VelocityRecorderPanelViewModel(regulationTuningManager, dataRecorderManager)
                    {
                        SystemType = SystemType,
                        ControllerType = ControllerType,
                        TestSignalViewModel = GetTestSignalViewModel()
                    };
            recorderPanel.InitParent(this,
                                     false);

            return recorderPanel;
        }

        /// <summary>
        /// Each minimized initialization builds a new panel and replaces the previous one through
        /// the property setter, which raises the change notification.
        /// </summary>
        private void InitializeRecorderPanel(object source, UiElementInitializeMode mode)
        {
            if ((null != Axis) && (null != Axis.RegulationTuningManager))
            {
                RegulationTuningManagerProxy regulationTuningManager = Axis.RegulationTuningManager;
                if (null != regulationTuningManager)
                {
                    DataRecorderManagerProxy dataRecorderManager = regulationTuningManager.DataRecorderManager;
                    RecorderPanelViewModel = CreateVelocityRecorderPanelViewModel(regulationTuningManager, dataRecorderManager);
                    // The handler is removed before it is added, so repeated minimized
                    // initialization keeps a single subscription.
                    dataRecorderManager.ConfigurationChanged -= DataRecorderManagerOnConfigurationChanged;
                    dataRecorderManager.ConfigurationChanged += DataRecorderManagerOnConfigurationChanged;
                    RecorderPanelViewModel.Initialize(source, mode);
                }
            }
        }

        /// <summary>
        /// Returns null unless the loop view model is a VelocityControlLoopActiveViewModel; that
        /// null leaves the recorder panel disabled.
        /// </summary>
        private TestSignalViewModel GetTestSignalViewModel()
        {
            TestSignalViewModel testSignalViewModel = null;
            VelocityControlLoopActiveViewModel velocityControlLoopActiveViewModel = VelocityControlLoopViewModel as VelocityControlLoopActiveViewModel;
            if (velocityControlLoopActiveViewModel != null)
            {
                testSignalViewModel = velocityControlLoopActiveViewModel.TestSignalViewModel;
            }

            return testSignalViewModel;
        }

        /// <summary>
        /// Example: VelocityWithObserver gives an observer loop view model, and Undefined gives an
        /// inactive one with no system or controller type set. Any other ControllerType value
        /// matches no case and returns null. Each created view model gets this page as its parent.
        /// </summary>
        private VelocityControlLoopViewModel CreateVelocityControlLoopViewModel()
        {
            VelocityControlLoopViewModel velocityControlLoopViewModel = null;
            switch (ControllerType)
            {
                case TuningControllerTypes.VelocityWithLowPassFilter:

                    velocityControlLoopViewModel =
                        new VelocityControlLoopWithLowPassFilterViewModel
                        {
                            SystemType = SystemType,
                            ControllerType = ControllerType
                        };

                    velocityControlLoopViewModel.InitParent(this,
                                                            false);
                    break;

                case TuningControllerTypes.VelocityWithObserver:

                    velocityControlLoopViewModel =
                        new VelocityControlLoopWithObserverViewModel
                        {
                            SystemType = SystemType,
                            ControllerType = ControllerType
                        };

                    velocityControlLoopViewModel.InitParent(this,
                                                            false);
                    break;

                case TuningControllerTypes.Undefined:

                    velocityControlLoopViewModel =
                        new VelocityControlLoopInactiveViewModel();

                    velocityControlLoopViewModel.InitParent(this,
                                                            false);
                    break;

            }

            return velocityControlLoopViewModel;
        }

        private void InitControllerType()
        {
            // Get Velocity Control Structure Parameter
            if (InitVelocityControlStructureParameter())
            {
                // Only the low-pass and observer structures map to a real controller type.
                // Undefined, a failed read and any other value fall through to
                // TuningControllerTypes.Undefined. If the parameter itself is not found,
                // ControllerType is left as it was.
                VelocityControlStructure controlStructure = ReadVelocityControlStructure();
                switch (controlStructure)
                {
                    case VelocityControlStructure.VelocityControlWithLowPassFilter:
                        ControllerType = TuningControllerTypes.VelocityWithLowPassFilter;
                        return;

                    case VelocityControlStructure.VelocityControlWithObserver:
                        ControllerType = TuningControllerTypes.VelocityWithObserver;
                        return;

                }

                ControllerType = TuningControllerTypes.Undefined;
            }
        }

        /// <summary>
        /// Locates the drive's control structure entry by index and subindex and keeps it in
        /// _controlStructureParameter. It then picks that entry's velocity member by name,
        /// returning true only when both are found.
        /// </summary>
        private bool InitVelocityControlStructureParameter()
        {
            bool success = false;

            DcsDeviceDrive drive = AxisInfo.DcsDeviceDrive;
            string parameterName = "SControlStructureBits_VelocityControlStructure";
            if (SearchParameter(drive.ControlStructure.Index,
                                drive.ControlStructure.SubIndex,
                                out _controlStructureParameter))
            {
                _velocityControlStructureParameter = _controlStructureParameter.GetStructVariable(parameterName);
                success = (null != _velocityControlStructureParameter);
            }

            return success;
        }

        /// <summary>
        /// Needs a connection manager and the member found by
        /// InitVelocityControlStructureParameter. It reads the whole entry online, then casts the
        /// member's numeric value to VelocityControlStructure. Any failed step returns Undefined.
        /// </summary>
        private VelocityControlStructure ReadVelocityControlStructure()
        {
            VelocityControlStructure controlstructure = VelocityControlStructure.Undefined;

            if ((null != ConnectionManager) &&
                (null != _velocityControlStructureParameter) &&
                ConnectionManager.ReadParameter(_controlStructureParameter,
                                                ReadAccessMode.Online))
            {
                long value = -1;
                string enumName = string.Empty;

                if (_velocityControlStructureParameter.GetValue(ref value,
                                                                ref enumName))
                {
                    // The raw number is cast directly; a value that is not one of the named
                    // structures is later mapped to Undefined by InitControllerType.
                    controlstructure = (VelocityControlStructure)value;
                }
            }

            return controlstructure;
        }

        /// <summary>
        /// Raised by the data recorder manager. The event argument is not used; the current panel
        /// is reinitialized against the new configuration.
        /// </summary>
        private void DataRecorderManagerOnConfigurationChanged(object sender, GenericEventArgs<string> genericEventArgs)
        {
            if (null != RecorderPanelViewModel)
            {
                RecorderPanelViewModel.Reinitialize();
            }
        }

    }
}
