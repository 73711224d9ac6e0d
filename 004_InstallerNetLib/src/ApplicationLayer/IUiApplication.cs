/*
 * Lets callers check whether they are on the UI thread and marshal an action onto it at a
 * dispatcher priority.
 */
using System;
using System.Windows.Threading;


namespace InstallerNetLib.ApplicationLayer
{
  public interface IUiApplication
  {
    bool CheckAccess();
    object Invoke(Action action, DispatcherPriority priority);
  }
}
