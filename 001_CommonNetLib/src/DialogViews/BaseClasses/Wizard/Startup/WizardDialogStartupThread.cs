/*
 * Startup thread type for wizard dialogs that adds nothing to UiElementStartupThread;
 * WizardDialogViewModel creates it on the current dispatcher, then calls Init, Run, Resume and
 * Release.
 */
using System.Windows.Threading;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Startup;

namespace CommonNetLib.DialogViews.BaseClasses.Wizard.Startup
{
    public class WizardDialogStartupThread : UiElementStartupThread
    {
        public WizardDialogStartupThread(Dispatcher dispatcher, UiElementViewModel owner)
                : base(dispatcher, owner)
        {
        }
    }
}
