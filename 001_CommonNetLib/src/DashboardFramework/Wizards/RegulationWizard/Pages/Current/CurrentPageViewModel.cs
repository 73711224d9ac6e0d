/*
 * Drives the current-controller page of the regulation tuning wizard. The control loop view model
 * is built lazily on first read, set to the electrical system and current controller types, and
 * its read-only state sets this page's IsEnabled. A Minimized Initialize first hands the control
 * loop the axis's tuning manager and initializes it. It then builds a recorder panel only when the
 * control loop exposes a test signal view model, and subscribes to the data recorder manager's
 * configuration changes. Those changes reinitialize the panel only while the page is enabled, and
 * a Minimized Release removes that subscription. The tooltip image follows IsDualLoopActive.
 */
using System;
using System.ComponentModel;
using static CommonNetLib.Common.ResourceDictionaries;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;
using CommonNetLib.DashboardFramework.Wizards.RegulationWizard.Pages.BaseClasses;
using CommonNetLib.DashboardFramework.Wizards.RegulationWizard.Pages.Current.Configuration;
using CommonNetLib.DashboardFramework.Wizards.RegulationWizard.Pages.Current.Plot;
using CommonNetLib.HelpFramework;
using CommonNetLib.ManagedProxy.DataRecorderManager;
using CommonNetLib.ManagedProxy.RegulationTuningManager.Definitions;
using static CommonNetLib.ManagedProxy.RegulationTuningManager.Definitions.TuningSystemTypes;
using CommonNetLib.ManagedProxy.RegulationTuningManager;
using ResourceKeys = CommonNetLib.Themes.ResourceKeys;

namespace CommonNetLib.DashboardFramework.Wizards.RegulationWizard.Pages.Current
{
    public class CurrentPageViewModel : RegulationWizardPageViewModel
    {
        #region Constants

        const CommonNetLib.ManagedProxy.RegulationTuningManager.Definitions.TuningSystemTypes SystemType = Electrical;
        const CommonNetLib.ManagedProxy.RegulationTuningManager.Definitions.TuningControllerTypes ControllerType = TuningControllerTypes.Current;

        #endregion

        #region Members

        /// <summary>
        /// Backing field for the lazily created control loop; it stays null until
        /// CurrentControlLoopViewModel is first read.
        /// </summary>
        private CurrentControlLoopViewModel _currentControlLoopViewModel;
        /// <summary>
        /// Replaced with a new instance on each Minimized initialization and may be null when no
        /// test signal view model exists.
        /// </summary>
        private CurrentRecorderPanelViewModel _recorderPanelViewModel;
        /// <summary>
        /// Fixed at construction and passed to every control loop view model this page creates.
        /// </summary>
        private readonly bool _enableTestSignal;
        private bool _showParametersExpanded;
        #endregion

        #region Construction and Initialization

        public CurrentPageViewModel( bool enableTestSignal )
        {
            _enableTestSignal = enableTestSignal;
            InitLabelDescription( );
            InitTooltip();
            SetAfterInitVisibility( UiElementInitializeMode.Minimized, true );
            SetHelpId(48, HelpIdDefinitionsDevice.HelpTargetWizardRegulationTuning,HelpIdDefinitionsDevice.HelpSubTargetWizardRegulationTuningCurrent,0);

            // The page listens to its own PropertyChanged so that a change of IsDualLoopActive
            // swaps the tooltip image.
            PropertyChanged +=  OnPropertyChanged;
        }

        /// <summary>
        /// ShowParametersExpanded is copied once, when the child is created; the setter below does
        /// not pass later changes on to an existing child.
        /// </summary>
        private CurrentControlLoopViewModel CreateCurrentControlLoopViewModel()
        {
            var returnValue = new CurrentControlLoopViewModel( _enableTestSignal )
            {
                SystemType = Electrical,
                ControllerType = TuningControllerTypes.Current,
                ShowParametersExpanded = ShowParametersExpanded,
            };
            // Subscribed before the child is returned, so the page's IsEnabled tracks every
            // read-only change of the control loop from the start.
            returnValue.ReadOnlyStateChanged += OnReadOnlyStateChanged;
            returnValue.InitParent(this);
            return returnValue;
        }
        #pragma warning disable CA1001 // Types that own disposable fields should be disposable
        public CurrentControlLoopViewModel CurrentControlLoopViewModel
        {
            get
            {
                // The factory always returns an instance, so any read of this property, including
                // the null checks in Show, Hide and the initialization helpers, creates the
                // control loop if it does not exist yet.
                return _currentControlLoopViewModel ?? (_currentControlLoopViewModel = CreateCurrentControlLoopViewModel());
            }
        }
        #pragma warning restore CA1001 // Types that own disposable fields should be disposable

        /// <summary>
        /// Null when CreateCurrentRecorderPanelViewModel found no test signal view model; callers
        /// check for null before use.
        /// </summary>
        public CurrentRecorderPanelViewModel RecorderPanelViewModel
        {
            get
            {
                return _recorderPanelViewModel;
            }

            set
            {
                _recorderPanelViewModel = value;
                OnPropertyChanged( nameof( RecorderPanelViewModel ) );
            }
        }


        public bool ShowParametersExpanded
        {
            get
            {
                return _showParametersExpanded;
            }
            set
            {
                _showParametersExpanded = value;
                OnPropertyChanged(nameof(ShowParametersExpanded));
            }
        }
        #endregion


        #region Methods
        /// <summary>
        /// The page is enabled exactly when the control loop is editable. IsEnabled also gates the
        /// recorder refresh in DataRecorderManagerOnConfigurationChanged.
        /// </summary>
        private void OnReadOnlyStateChanged( object sender, EventArgs e )
        {
            IsEnabled = !CurrentControlLoopViewModel.IsReadOnly;
        }

        private void OnPropertyChanged( object sender, PropertyChangedEventArgs args )
        {
            // Only IsDualLoopActive matters here; every other property change is ignored.
            if ( args.PropertyName == nameof( IsDualLoopActive ) )
            {
                InitTooltip();
            }
        }

        /// <summary>
        /// Child view models are built and initialized only in Minimized mode; other modes go
        /// straight to the base. returnValue is always true, so the result is whatever the base
        /// returns.
        /// </summary>
        public override bool Initialize( object source, UiElementInitializeMode mode )
        {
            var returnValue = true;

            if ( mode == UiElementInitializeMode.Minimized )
            {
                // The control loop is initialized first, so it already has the axis's tuning
                // manager when the recorder panel reads its test signal view model.
                InitializeControlLoopViewModel( source, mode );
                InitializeRecorderPanel( source, mode );
            }

            return returnValue && base.Initialize( source, mode );
        }

        /// <summary>
        /// Mirrors Initialize: the recorder configuration handler is removed on a Minimized release,
        /// so the manager no longer holds this page.
        /// </summary>
        public override bool Release( object source, UiElementInitializeMode mode )
        {
            // Null-conditional access lets Release run when the axis or its managers are missing;
            // the unsubscribe is then skipped.
            var dataRecorderManager = Axis?.RegulationTuningManager?.DataRecorderManager;
            if ( mode == UiElementInitializeMode.Minimized && dataRecorderManager != null )
            {
                dataRecorderManager.ConfigurationChanged -= DataRecorderManagerOnConfigurationChanged;
            }

            return base.Release( source, mode );
        }

        /// <summary>
        /// Children are shown before the page itself; the recorder panel is skipped when none was
        /// created.
        /// </summary>
        public override bool Show()
        {
            if (CurrentControlLoopViewModel != null)
            {
                CurrentControlLoopViewModel.Show();
            }

            if (RecorderPanelViewModel != null)
            { 
                RecorderPanelViewModel.Show();
            }

            return base.Show();
        }

        public override bool Hide()
        {
            if (CurrentControlLoopViewModel != null)
            {
                CurrentControlLoopViewModel.Hide();
            }

            return base.Hide();
        }

        private void InitLabelDescription()
        {
            // The label comes from the shared resource dictionary and is cast to string.
            Label = ( string ) ResourceDictionary[ ResourceKeys.LabelCurrentMode ];
            Description = "Description Current";

        }

        /// <summary>
        /// Picks the dual-loop or single-loop current diagram depending on IsDualLoopActive.
        /// </summary>
        private void InitTooltip()
        {
            if ( IsDualLoopActive )
            {
                TooltipImage = "pack://application:,,,/ResourcesNetLib;component/Resources/pic/dual_loop_electrical_current.png";
            }
            else
            {
                TooltipImage = "pack://application:,,,/ResourcesNetLib;component/Resources/pic/single_loop_electrical_current.png";
            }
        }

        private void InitializeControlLoopViewModel( object source, UiElementInitializeMode mode )
        {
            if ( CurrentControlLoopViewModel != null )
            {
                // The tuning manager is assigned before Initialize so the child initializes
                // against this axis's manager.
                CurrentControlLoopViewModel.RegulationTuningManager = Axis.RegulationTuningManager;
                CurrentControlLoopViewModel.Initialize( source, mode );
            }
        }

        /// <summary>
        /// Returns null when the control loop has no test signal view model. The panel then never
        /// exists, and the page still initializes without it.
        /// </summary>
        private CurrentRecorderPanelViewModel CreateCurrentRecorderPanelViewModel( RegulationTuningManagerProxy tuningManager, DataRecorderManagerProxy dataRecorderManager )
        {
            CurrentRecorderPanelViewModel returnValue = null;

            if ( GetTestSignalViewModel( ) != null )
            {
                returnValue = new CurrentRecorderPanelViewModel ( tuningManager, dataRecorderManager)
                {
                    SystemType = Electrical,
                    ControllerType = TuningControllerTypes.Current,
                    TestSignalViewModel = GetTestSignalViewModel( ),
                };
                returnValue.InitParent( this );
            }

            return returnValue;
        }

        /// <summary>
        /// Does nothing when the axis or its tuning manager is null; otherwise it replaces
        /// RecorderPanelViewModel with a freshly built panel.
        /// </summary>
        private void InitializeRecorderPanel( object source, UiElementInitializeMode mode )
        {
            if ( Axis != null && Axis.RegulationTuningManager != null )
            {
                var tuningManager = Axis.RegulationTuningManager;
                if ( tuningManager != null )
                {
                    var dataRecorderManager = tuningManager.DataRecorderManager;

                    RecorderPanelViewModel = CreateCurrentRecorderPanelViewModel (tuningManager, dataRecorderManager );
                    // The handler is removed before it is added, so repeated minimized
                    // initializations keep a single subscription and refresh once per change.
                    dataRecorderManager.ConfigurationChanged -= DataRecorderManagerOnConfigurationChanged;
                    dataRecorderManager.ConfigurationChanged += DataRecorderManagerOnConfigurationChanged;

                    if ( RecorderPanelViewModel != null )
                    {
                        RecorderPanelViewModel.Initialize( source, mode );
                    }
                }
            }
        }

        /// <summary>
        /// Returns null when the control loop is missing or has no test signal view model.
        /// </summary>
        private TestSignalViewModel GetTestSignalViewModel()
        {
            TestSignalViewModel returnValue = null;
            if ( CurrentControlLoopViewModel != null )
            {
                returnValue = CurrentControlLoopViewModel.TestSignalViewModel;
            }

            return returnValue;
        }

        /// <summary>
        /// The event payload is not used. For example, when the control loop turns read-only,
        /// IsEnabled becomes false and recorder configuration changes no longer reinitialize the
        /// panel.
        /// </summary>
        private void DataRecorderManagerOnConfigurationChanged( object sender, Common.GenericEventArgs<string> genericEventArgs )
        {
            if ( IsEnabled )
            {
                if (RecorderPanelViewModel != null)
                {
                    RecorderPanelViewModel.Reinitialize();
                }
            }
        }

        #endregion
    }
}
