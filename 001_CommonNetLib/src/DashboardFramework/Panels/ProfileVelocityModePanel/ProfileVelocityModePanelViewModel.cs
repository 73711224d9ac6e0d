namespace CommonNetLib.DashboardFramework.Panels.ProfileVelocityModePanel
{
    using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;
    using CommonNetLib.DashboardFramework.Panels.BaseClasses;
    using CommonNetLib.ManagedProxy.Axis;
    using CommonNetLib.ManagedProxy.ParameterViewConnectionManager;
    using CommonNetLib.ManagedProxy.StatusManager;

    /// <summary>
    /// ViewModel for the ProfileVelocityModePanel
    /// </summary>
    public sealed class ProfileVelocityModePanelViewModel : PanelViewModel
    {
        //--------------------------------------------------------------------------------------------
        // Members
        //--------------------------------------------------------------------------------------------
        /// <summary>Axis proxy</summary>
        private readonly AxisProxy _axisProxy;

        /// <summary>Axis status manager proxy</summary>
        private readonly AxisStatusManagerProxy _statusManager;

        /// <summary>Connection manager proxy</summary>
        private readonly ParameterViewConnectionManagerProxy _connectionManager;

        /// <summary>View-model for the "OperationMode" user control</summary>
        private ProfileVelocityModePanelOperationModeViewModel _operationModeViewModel;

        /// <summary>View model for the "Inputs" user control</summary>
        private ProfileVelocityModePanelInputsViewModel _inputsViewModel;

        /// <summary>View model for the "Outputs" user control</summary>
        private ProfileVelocityModePanelOutputsViewModel _outputsViewModel;

        /// <summary>View model for the "Control" user control</summary>
        private ProfileVelocityModePanelControlViewModel _controlViewModel;

        /// <summary>View model for the "Status" user control</summary>
        private ProfileVelocityModePanelStatusViewModel _statusViewModel;

        //--------------------------------------------------------------------------------------------
        // Constructors
        //--------------------------------------------------------------------------------------------
        /// <summary>
        /// ProfileVelocityModePanelViewModel constructor
        /// </summary>
        /// <param name="axisProxy">Axis proxy object</param>
        /// <param name="connectionManager">Connection manager proxy object</param>
        /// <param name="statusManager">Status manager proxy object</param>
        public ProfileVelocityModePanelViewModel(AxisProxy axisProxy, ParameterViewConnectionManagerProxy connectionManager, AxisStatusManagerProxy statusManager)
            : base(null, "ProfileVelocityModePanelViewModel", 0)
        {
            _axisProxy         = axisProxy;
            _connectionManager = connectionManager;
            _statusManager     = statusManager;
            // The panel becomes visible after a Maximized initialization; the child view models
            // are created lazily and not by this constructor.
            SetAfterInitVisibility(UiElementInitializeMode.Maximized, true);
            SetHelpId(32, 5);
        }

        //--------------------------------------------------------------------------------------------
        // Properties
        //--------------------------------------------------------------------------------------------
        /// <summary>Gets view-model for the "OperationMode" user control</summary>
        public ProfileVelocityModePanelOperationModeViewModel OperationModeViewModel
        {
            get
            {
                // Each child is built on the first read, usually from the view binding, and then
                // cached, so every section keeps one instance per panel.
                return _operationModeViewModel ?? (_operationModeViewModel = this.CreateProfileVelocityModePanelOperationModeViewModel());
            }
        }

        /// <summary>Gets view model for the "Inputs" user control</summary>
        public ProfileVelocityModePanelInputsViewModel InputsViewModel
        {
            get
            {
                return _inputsViewModel ?? (_inputsViewModel = this.CreateProfileVelocityModePanelInputsViewModel());
            }
        }

        /// <summary>Gets view model for the "Outputs" user control</summary>
        public ProfileVelocityModePanelOutputsViewModel OutputsViewModel
        {
            get
            {
                return _outputsViewModel ?? (_outputsViewModel = CreateProfileVelocityModePanelOutputsViewModel());
            }
        }

        /// <summary>Gets view model for the "Control" user control</summary>
        public ProfileVelocityModePanelControlViewModel ControlViewModel
        {
            get
            {
                return _controlViewModel ?? (_controlViewModel = CreateProfileVelocityModePanelControlViewModel());
            }
        }

        /// <summary>Gets view-model for the "Status" user control</summary>
        public ProfileVelocityModePanelStatusViewModel StatusViewModel
        {
            get
            {
                return _statusViewModel ?? (_statusViewModel = CreateProfileVelocityModePanelStatusViewModel());
            }
        }

        //--------------------------------------------------------------------------------------------
        // Private Methods
        //--------------------------------------------------------------------------------------------
        /// <summary>Create a new instance of the ProfileVelocityModePanelOperationModeViewModel</summary>
        /// <returns>Reference of the new instance</returns>
        private ProfileVelocityModePanelOperationModeViewModel CreateProfileVelocityModePanelOperationModeViewModel()
        {
            var retVal = new ProfileVelocityModePanelOperationModeViewModel(_axisProxy, _connectionManager);
            retVal.InitParent(this, false);
            return retVal;
        }

        /// <summary>Create a new instance of the ProfileVelocityModePanelInputsViewModel</summary>
        /// <returns>Reference of the new instance</returns>
        private ProfileVelocityModePanelInputsViewModel CreateProfileVelocityModePanelInputsViewModel()
        {
            var retVal = new ProfileVelocityModePanelInputsViewModel(_axisProxy, _statusManager, _connectionManager);
            retVal.InitParent(this, false);
            return retVal;
        }

        /// <summary>Create a new instance of the ProfileVelocityModePanelOutputsViewModel</summary>
        /// <returns>Reference of the new instance</returns>
        private ProfileVelocityModePanelOutputsViewModel CreateProfileVelocityModePanelOutputsViewModel()
        {
            var retVal = new ProfileVelocityModePanelOutputsViewModel(_axisProxy, _connectionManager);
            retVal.InitParent(this, false);
            return retVal;
        }

        /// <summary>Create a new instance of the ProfileVelocityModePanelControlViewModel</summary>
        /// <returns>Reference of the new instance</returns>
        private ProfileVelocityModePanelControlViewModel CreateProfileVelocityModePanelControlViewModel()
        {
            var retVal = new ProfileVelocityModePanelControlViewModel(_axisProxy, _statusManager, _connectionManager);
            retVal.InitParent(this, false);
            return retVal;
        }

        /// <summary>Create a new instance of the ProfileVelocityModePanelStatusViewModel</summary>
        /// <returns>Reference of the new instance</returns>
        private ProfileVelocityModePanelStatusViewModel CreateProfileVelocityModePanelStatusViewModel()
        {
            // The status section receives no status manager; it reads its state only through
            // parameter connections and communication events.
            var retVal = new ProfileVelocityModePanelStatusViewModel(_axisProxy, _connectionManager);
            retVal.InitParent(this, false);
            return retVal;
        }
    }
}
