using CommonNetLib.DashboardFramework.BaseClasses.UiElement;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;

namespace CommonNetLib.DashboardFramework.Panels.DeviceControlPanel.Cia402StateMachine
{
  /// <summary>
  /// View model of the CiA 402 state machine diagram of the device control panel.
  /// </summary>
  public class Cia402StateMachineViewModel : UiElementViewModel
  {
    public Cia402StateMachineViewModel()
      : base("Cia402StateMachineViewModel")
    {
      SetAfterInitVisibility(UiElementInitializeMode.Maximized, true);
      SetHelpId(0x20, 0x02, 0x00);
    }
  }
}
