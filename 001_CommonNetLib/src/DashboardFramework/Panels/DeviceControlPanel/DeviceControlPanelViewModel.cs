using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;
using CommonNetLib.DashboardFramework.Panels.BaseClasses;
using CommonNetLib.DashboardFramework.Panels.DeviceControlPanel.Cia402StateMachine;
using CommonNetLib.DashboardFramework.Panels.DeviceControlPanel.Commands;
using CommonNetLib.DashboardFramework.Panels.DeviceControlPanel.Parameters;
using CommonNetLib.DashboardFramework.Panels.DeviceControlPanel.QuickControl;
using CommonNetLib.ManagedProxy.Axis;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager;
using CommonNetLib.ManagedProxy.StatusManager;

namespace CommonNetLib.DashboardFramework.Panels.DeviceControlPanel
{
  /// <summary>
  /// ViewModel for the device control panel
  /// </summary>
  /// <version>20120703</version>
  public sealed class DeviceControlPanelViewModel : PanelViewModel
  {
    #region Private member

    /// <summary>
    /// axis proxy instance from application core used by the sub panels
    /// </summary>
    private readonly AxisProxy _axisProxy;

    /// <summary>
    /// Status manager handed on to the quick control and commands sub view models.
    /// </summary>
    private readonly AxisStatusManagerProxy _statusManager;

    /// <summary>
    /// parameter connection manager instance from application core used by the
    /// sub panels
    /// </summary>
    private readonly ParameterViewConnectionManagerProxy _connectionManager;

    /// <summary>
    /// view model for the Cia402 state machine
    /// </summary>
    private Cia402StateMachineViewModel _cia402StateMachineViewModel;

    /// <summary>
    /// view model for the quick control panel
    /// </summary>
    private QuickControlViewModel _quickControlViewModel;

    /// <summary>
    /// view model for the command control panel
    /// </summary>
    private CommandsViewModel _commandsViewModel;

    /// <summary>
    /// view model for the parameter settings panel
    /// </summary>
    private ParametersViewModel _parametersViewModel;

    #endregion

    /// <summary>
    /// constructor for the view model
    /// </summary>
    /// <param name="axisProxy">axis proxy instance from application core</param>
    /// <param name="connectionManager">parameter connection manager instance from application core</param>
    /// <param name="statusManager">axis status manager instance from application core</param>
    public DeviceControlPanelViewModel(AxisProxy axisProxy, ParameterViewConnectionManagerProxy connectionManager, AxisStatusManagerProxy statusManager)
      : base(null, "DeviceControlPanelViewModel")
    {
      this._axisProxy = axisProxy;
      this._connectionManager = connectionManager;
      this._statusManager = statusManager;

      // The panel starts maximized; the help identifier is the same one the quick control sets.
      SetAfterInitVisibility(UiElementInitializeMode.Maximized, true);
      SetHelpId(0x20, 0x02, 0x00);
    }

    /// <summary>
    /// creates the instance of the Cia402StateMachineViewModel
    /// </summary>
    /// <returns>created Cia402StateMachineViewModel</returns>
    private Cia402StateMachineViewModel CreateCia402StateMachineViewModel()
    {
      // The sub view models are created lazily on first access from the view and cached, so each
      // exists at most once per panel and is parented to this panel.
      Cia402StateMachineViewModel cia402StateMachineViewModel = new Cia402StateMachineViewModel();
      cia402StateMachineViewModel.InitParent(this, false);
      return cia402StateMachineViewModel;
    }

    /// <summary>
    /// getter for the Cia402StateMachineViewModel
    /// </summary>
    /// <returns>current Cia402StateMachineViewModel</returns>
    public Cia402StateMachineViewModel Cia402StateMachineViewModel
    {
      get
      {
        return this._cia402StateMachineViewModel ?? (this._cia402StateMachineViewModel = this.CreateCia402StateMachineViewModel());
      }
    }

    /// <summary>
    /// creates the instance of the QuickControlViewModel
    /// </summary>
    /// <returns>created QuickControlViewModel</returns>
    private QuickControlViewModel CreateQuickControlViewModel()
    {      
      // Quick control needs both the axis proxy and status manager to track communication and
      // device state.
      QuickControlViewModel quickControlViewModel = new QuickControlViewModel(this._axisProxy, this._statusManager);
      quickControlViewModel.InitParent(this, false);
      return quickControlViewModel;
    }

    /// <summary>
    /// getter for the QuickControlViewModel
    /// </summary>
    /// <returns>current QuickControlViewModel</returns>
    public QuickControlViewModel QuickControlViewModel
    {
      get
      {
        return this._quickControlViewModel ?? (this._quickControlViewModel = this.CreateQuickControlViewModel());
      }
    }

    /// <summary>
    /// creates the instance of the CommandsViewModel
    /// </summary>
    /// <returns>created CommandsViewModel</returns>
    private CommandsViewModel CreateCommandsViewModel()
    {
      // Commands get the connection manager in addition, unlike the quick control.
      CommandsViewModel commandsViewModel = new CommandsViewModel(this._axisProxy, this._statusManager, this._connectionManager);
      commandsViewModel.InitParent(this, false);
      return commandsViewModel;
    }

    /// <summary>
    /// getter for the CommandsViewModel
    /// </summary>
    /// <returns>current CommandsViewModel</returns>
    public CommandsViewModel CommandsViewModel
    {
      get
      {
        return this._commandsViewModel ?? (this._commandsViewModel = this.CreateCommandsViewModel());
      }
    }

    /// <summary>
    /// creates the instance of the ParametersViewModel
    /// </summary>
    /// <returns>created ParametersViewModel</returns>
    private ParametersViewModel CreateParametersViewModel()
    {
      // Parameters use only the axis proxy and connection manager.
      ParametersViewModel parametersViewModel = new ParametersViewModel(this._axisProxy, this._connectionManager);
      parametersViewModel.InitParent(this, false);
      return parametersViewModel;
    }

    /// <summary>
    /// getter for the ParametersViewModel
    /// </summary>
    /// <returns>current ParametersViewModel</returns>
    public ParametersViewModel ParametersViewModel
    {
      get
      {
        return this._parametersViewModel ?? (this._parametersViewModel = this.CreateParametersViewModel());
      }
    }
  }
}
