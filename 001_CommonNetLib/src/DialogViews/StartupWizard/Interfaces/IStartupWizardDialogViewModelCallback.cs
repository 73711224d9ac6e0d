using CommonNetLib.DialogViews.BaseClasses.Wizard.Interfaces;

namespace CommonNetLib.DialogViews.StartupWizard.Interfaces
{
    /// <summary>
    /// Callback the host gives this wizard dialog.
    /// </summary>
    public interface IStartupWizardDialogViewModelCallback : IWizardDialogViewModelCallback
    {
    }
}
