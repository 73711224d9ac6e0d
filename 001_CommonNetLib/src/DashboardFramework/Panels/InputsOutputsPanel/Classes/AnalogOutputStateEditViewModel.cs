/*
 * Stops automatic updates of the bound parameter proxy while the edit control has focus and
 * restarts them once focus is lost. A model that is not a ViewConnectedParameterProxy goes
 * straight to the base handlers.
 */
using CommonNetLib.DashboardFramework.Panels.Controls;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager.Classes;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager.Definitions;
using System.Windows;

namespace CommonNetLib.DashboardFramework.Panels.InputsOutputsPanel.Classes
{
  public class AnalogOutputStateEditViewModel : ParameterEditWithoutContextMenuViewModel
  {
    protected override void OnGotFocus(RoutedEventArgs e)
    {
      ViewConnectedParameterProxy proxy = Model as ViewConnectedParameterProxy;
      if (proxy != null)
      {
        proxy.StopAutoUpdate();
      }
      base.OnGotFocus(e);
    }

    protected override void OnLostFocus()
    {
      ViewConnectedParameterProxy proxy = Model as ViewConnectedParameterProxy;
      if (proxy != null)
      {
        // Updates always restart at Low priority, whatever priority the proxy used before it
        // gained focus.
        proxy.StartAutoUpdate(ViewConnectedParameterPriority.Low);
      }
      base.OnLostFocus();
    }

  }
}
