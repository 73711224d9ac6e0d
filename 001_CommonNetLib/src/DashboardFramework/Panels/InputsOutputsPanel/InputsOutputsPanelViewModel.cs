/*
 * Hosts the analog input, analog output, digital input and digital output sub-panels for one axis.
 * Each sub-panel is created on the first read of its property with the shared proxies and parented
 * to this panel. Initialize probes the drive by connecting the status word of
 * AxisInfo.DcsCanOpenDrive through the connection manager and disconnecting it at once. Only when
 * that connect succeeds are all four expanders opened and the panel enabled, and the disconnect
 * result decides whether base initialisation runs.
 */
using CommonNetLib.CommunicationModel.Definitions;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;
using CommonNetLib.DashboardFramework.Panels.BaseClasses;
using CommonNetLib.ManagedProxy.Axis;
using CommonNetLib.ManagedProxy.Axis.Interfaces;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager.Classes;
using CommonNetLib.ManagedProxy.StatusManager;

namespace CommonNetLib.DashboardFramework.Panels.InputsOutputsPanel
{
    public sealed class InputsOutputsPanelViewModel : PanelViewModel
    {
        #region Private variables
        
        /// <summary>
        /// The proxies are passed on to each sub-panel, and the connection manager is also used for
        /// the probe in InitControlState.
        /// </summary>
        private readonly AxisProxy _axisProxy;
        private readonly AxisStatusManagerProxy _statusManager;
        private readonly ParameterViewConnectionManagerProxy _connectionManager;
        
        /// <summary>
        /// Each field stays null until the matching property is first read.
        /// </summary>
        private AnalogInputsPanelViewModel _analogInputsViewModel;
        private AnalogOutputsPanelViewModel _analogOutputsViewModel;
        private DigitalInputsPanelViewModel _digitalInputsViewModel;
        private DigitalOutputsPanelViewModel _digitalOutputsViewModel;        
        
        /// <summary>
        /// All four flags and IsEnabled stay false unless the probe connect in InitControlState
        /// succeeds.
        /// </summary>
        private bool _isAnalogInputsExpanded;
        private bool _isAnalogOutputsExpanded;
        private bool _isDigitalInputsExpanded;
        private bool _isDigitalOutputsExpanded;
        private bool _isEnabled;

        #endregion
        
        #region Construction

        /// <summary>
        /// The arguments come in the order connection manager then status manager, while the
        /// sub-panel constructors take status manager then connection manager; the factory methods
        /// below reorder them.
        /// </summary>
        public InputsOutputsPanelViewModel(AxisProxy axisProxy, 
            ParameterViewConnectionManagerProxy connectionManager,
            AxisStatusManagerProxy statusManager) 
            : base(null, "InputsOutputsPanelViewModel")
        {
            _axisProxy = axisProxy;
            _connectionManager = connectionManager;
            _statusManager = statusManager;

            SetAfterInitVisibility(UiElementInitializeMode.Maximized, true);
            SetHelpId(32, 13, 0, 0);
        }

        #endregion
        
        #region Public properties
        
        /// <summary>
        /// Current axis info.
        /// </summary>
        private IAxisInfo AxisInfo => _axisProxy?.AxisInfo;

        #region User panel view model members
        
        /// <summary>
        /// The first read constructs and parents the sub-panel, and later reads return the same
        /// instance, so the digital sub-panels subscribe to the axis event only once.
        /// </summary>
        public DigitalInputsPanelViewModel DigitalInputsPanelViewModel => _digitalInputsViewModel ?? 
                                                             (_digitalInputsViewModel = CreateDigitalInputsPanelViewModel());

        public DigitalOutputsPanelViewModel DigitalOutputsPanelViewModel => _digitalOutputsViewModel ?? 
                                                                     (_digitalOutputsViewModel = CreateDigitalOutputsPanelViewModel());                                                              

        public AnalogInputsPanelViewModel AnalogInputsPanelViewModel => _analogInputsViewModel ?? 
                                                                (_analogInputsViewModel = CreateAnalogInputsPanelViewModel());

        public AnalogOutputsPanelViewModel AnalogOutputsPanelViewModel => _analogOutputsViewModel ?? 
                                                                  (_analogOutputsViewModel = CreateAnalogOutputsPanelViewModel());                                                                  

        #endregion       
        
        /// <summary>
        /// Each expander setter raises its change on every assignment.
        /// </summary>
        public bool IsAnalogInputsExpanded
        {
            get => _isAnalogInputsExpanded;

            set
            {
                _isAnalogInputsExpanded = value;
                OnPropertyChanged("IsAnalogInputsExpanded");
            }
        }

        public bool IsAnalogOutputsExpanded
        {
            get => _isAnalogOutputsExpanded;

            set
            {
                _isAnalogOutputsExpanded = value;
                OnPropertyChanged("IsAnalogOutputsExpanded");
            }
        }
        
        public bool IsDigitalInputsExpanded
        {
            get => _isDigitalInputsExpanded;

            set
            {
                _isDigitalInputsExpanded = value;
                OnPropertyChanged("IsDigitalInputsExpanded");
            }
        }

        public bool IsDigitalOutputsExpanded
        {
            get => _isDigitalOutputsExpanded;

            set
            {
                _isDigitalOutputsExpanded = value;
                OnPropertyChanged("IsDigitalOutputsExpanded");
            }
        }

        public bool IsEnabled
        {
            get => _isEnabled;
            set
            {
                _isEnabled = value;
                OnPropertyChanged("IsEnabled");
            }
        }
        
        #endregion
        
        #region Help
        
        /// <summary>
        /// Each factory passes the proxies in the sub-panel's order and sets this panel as parent
        /// before returning.
        /// </summary>
        private DigitalInputsPanelViewModel CreateDigitalInputsPanelViewModel()
        {
            var viewModel = new DigitalInputsPanelViewModel(_axisProxy, _statusManager, _connectionManager);
            viewModel.InitParent(this, false);

            return viewModel;
        }

        private DigitalOutputsPanelViewModel CreateDigitalOutputsPanelViewModel()
        {
            var viewModel = new DigitalOutputsPanelViewModel(_axisProxy, _statusManager, _connectionManager);
            viewModel.InitParent(this, false);

            return viewModel;
        }

        private AnalogInputsPanelViewModel CreateAnalogInputsPanelViewModel()
        {
            var viewModel = new AnalogInputsPanelViewModel(_axisProxy, _statusManager, _connectionManager);
            viewModel.InitParent(this, false);

            return viewModel;
        }

        private AnalogOutputsPanelViewModel CreateAnalogOutputsPanelViewModel()
        {
            var viewModel = new AnalogOutputsPanelViewModel(_axisProxy, _statusManager, _connectionManager);
            viewModel.InitParent(this, false);

            return viewModel;
        }
        #endregion
                
        #region UI element members

        /// <summary>
        /// base.Initialize runs only when InitControlState returns true. For example, if the
        /// connect succeeds but the disconnect fails, the expanders open and the panel is enabled,
        /// yet Initialize returns false without calling the base.
        /// </summary>
        public override bool Initialize(object source, UiElementInitializeMode mode)
        {
            var controlStateResult = InitControlState();
            
            var result = controlStateResult;
            if (result)
            {
                result = base.Initialize(source, mode);
            }            
            
            return result;
        }        

        /// <summary>
        /// Adds nothing to the base Show.
        /// </summary>
        public override bool Show()
        {
            return base.Show();
        }

        #endregion        
        
        #region Other methods

        /// <summary>
        /// Reads AxisInfo.DcsCanOpenDrive without a null check, so the axis proxy must already have
        /// axis info. If the connection manager is null or the connect fails, nothing changes and
        /// false is returned; otherwise the result is the disconnect outcome.
        /// </summary>
        private bool InitControlState()
        {

            DcsCanOpenDrive dcsCanOpenDrive = AxisInfo.DcsCanOpenDrive;
            bool result = false;
            // Gets the parameter from ConnectParameter and is used only to disconnect it again.
            ViewConnectedParameterProxy fakeParameter;
            if (_connectionManager != null &&
                _connectionManager.ConnectParameter(dcsCanOpenDrive.StatusWord.Index,
                    dcsCanOpenDrive.StatusWord.SubIndex, out fakeParameter))
            {
                result = _connectionManager.DisconnectParameter(fakeParameter);

                IsAnalogInputsExpanded = true;
                IsAnalogOutputsExpanded = true;
                IsDigitalInputsExpanded = true;
                IsDigitalOutputsExpanded = true;
                IsEnabled = true;
            }

            return result;
        }                
        #endregion
    }
}
