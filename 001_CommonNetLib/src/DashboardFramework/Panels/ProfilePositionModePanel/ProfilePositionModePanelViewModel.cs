/*
 * Builds the profile position mode panel from five child view models. Each child is created on
 * first access from the shared axis proxy and connection manager, and two of them also get the
 * status manager. Every factory creates the child, links it to this panel with InitParent(this,
 * false) and returns it; the backing field then caches it for every later read. The control child
 * is given the inputs child, so reading ControlViewModel first also creates InputsViewModel.
 */
using CommonNetLib.ManagedProxy.Axis;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager;
using CommonNetLib.ManagedProxy.StatusManager;
using CommonNetLib.DashboardFramework.Panels.BaseClasses;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;

namespace CommonNetLib.DashboardFramework.Panels.ProfilePositionModePanel
{
    public sealed class ProfilePositionModePanelViewModel : PanelViewModel
    {
        // Quellen
        private readonly AxisProxy _axisProxy;
        /// <summary>
        /// Passed only to the inputs and control children; the other three never receive it.
        /// </summary>
        private readonly AxisStatusManagerProxy _statusManager;
        /// <summary>
        /// Shared by all five children, so their parameter connections all go through one manager.
        /// </summary>
        private readonly ParameterViewConnectionManagerProxy _connectionManager;

        // UiElementViewModels
        private ProfilePositionModePanelOperationModeViewModel _operationModeViewModel;
        /// <summary>
        /// Each stays null until its property is first read; only the matching property getter
        /// assigns it.
        /// </summary>
        private ProfilePositionModePanelInputsViewModel _inputsViewModel;
        private ProfilePositionModePanelOutputsViewModel _outputsViewModel;
        private ProfilePositionModePanelControlViewModel _controlViewModel;
        private ProfilePositionModePanelStatusViewModel _statusViewModel;

        /// <summary>
        /// Constructor
        /// </summary>
        public ProfilePositionModePanelViewModel(AxisProxy axisProxy, ParameterViewConnectionManagerProxy connectionManager, AxisStatusManagerProxy statusManager)
            : base(null, @"ProfilePositionModePanelViewModel", 0)
        {
            // Stored unchecked and handed unchanged to the children when they are created.
            _axisProxy = axisProxy;
            _connectionManager = connectionManager;
            _statusManager = statusManager;

            // Uses the same Maximized mode that the child view models register in their own
            // constructors.
            SetAfterInitVisibility(UiElementInitializeMode.Maximized, true);

            SetHelpId(32, 4);
        }

        /// <summary>
        /// Operation Mode
        /// </summary>
        public ProfilePositionModePanelOperationModeViewModel OperationModeViewModel
        {
            // On first read, the assignment inside ?? stores the factory result, so later reads
            // return that same instance: one child per panel.
            get { return _operationModeViewModel ?? (_operationModeViewModel = CreateProfilePositionModePanelOperationModeViewModel()); }
        }
        /// <summary>
        /// Inputs
        /// </summary>
        public ProfilePositionModePanelInputsViewModel InputsViewModel
        {
            get { return _inputsViewModel ?? (_inputsViewModel = CreateProfilePositionModePanelInputsViewModel()); }
        }
        /// <summary>
        /// Outputs
        /// </summary>
        public ProfilePositionModePanelOutputsViewModel OutputsViewModel
        {
            get { return _outputsViewModel ?? (_outputsViewModel = CreateProfilePositionModePanelOutputsViewModel()); }
        }
        /// <summary>
        /// Control
        /// </summary>
        public ProfilePositionModePanelControlViewModel ControlViewModel
        {
            get { return _controlViewModel ?? (_controlViewModel = CreateProfilePositionModePanelControlViewModel()); }
        }
        /// <summary>
        /// Status
        /// </summary>
        public ProfilePositionModePanelStatusViewModel StatusViewModel
        {
            get { return _statusViewModel ?? (_statusViewModel = CreateProfilePositionModePanelStatusViewModel()); }
        }
        /// <summary>
        /// Factory - Operation Mode
        /// </summary>
        private ProfilePositionModePanelOperationModeViewModel CreateProfilePositionModePanelOperationModeViewModel()
        {
            ProfilePositionModePanelOperationModeViewModel retValue = new ProfilePositionModePanelOperationModeViewModel(_axisProxy, _connectionManager);
            // The parent link is set before any caller can obtain the child.
            retValue.InitParent(this, false);
            return retValue;
        }
        /// <summary>
        /// Factory - InputsViewModel
        /// </summary>
        private ProfilePositionModePanelInputsViewModel CreateProfilePositionModePanelInputsViewModel()
        {
            ProfilePositionModePanelInputsViewModel retValue = new ProfilePositionModePanelInputsViewModel(_axisProxy, _statusManager, _connectionManager);
            retValue.InitParent(this, false);
            return retValue;
        }
        /// <summary>
        /// Factory - OutputsViewModel
        /// </summary>
        private ProfilePositionModePanelOutputsViewModel CreateProfilePositionModePanelOutputsViewModel()
        {
            ProfilePositionModePanelOutputsViewModel retValue = new ProfilePositionModePanelOutputsViewModel(_axisProxy, _connectionManager);
            retValue.InitParent(this, false);
            return retValue;
        }
        /// <summary>
        /// Factory - ControlViewModel
        /// </summary>
        private ProfilePositionModePanelControlViewModel CreateProfilePositionModePanelControlViewModel()
        {
            // Going through the InputsViewModel property gives the control child the same cached
            // inputs instance that the view binds to, and creates it if needed.
            ProfilePositionModePanelControlViewModel retValue = new ProfilePositionModePanelControlViewModel(_axisProxy, _statusManager, _connectionManager, InputsViewModel);
            retValue.InitParent(this, false);
            return retValue;
        }
        /// <summary>
        /// Factory - StatusViewModel
        /// </summary>
        private ProfilePositionModePanelStatusViewModel CreateProfilePositionModePanelStatusViewModel()
        {
            // The status child receives no status manager; it reads drive state through
            // connections made via the connection manager.
            ProfilePositionModePanelStatusViewModel retValue = new ProfilePositionModePanelStatusViewModel(_axisProxy, _connectionManager);
            retValue.InitParent(this, false);
            return retValue;
        }
    }
}
