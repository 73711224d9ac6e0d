using CommonNetLib.DialogViews.BaseClasses.Wizard.Interfaces;

namespace CommonNetLib.DialogViews.CanWizard.Interfaces
{
    /// <summary>
    /// Callback the host gives this wizard dialog.
    /// </summary>
    public interface ICanWizardDialogViewModelCallback : IWizardDialogViewModelCallback
    {
    }
}
