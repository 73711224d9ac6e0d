using CommonNetLib.DialogViews.BaseClasses.Wizard.Interfaces;

namespace CommonNetLib.DialogViews.RegulationWizard.Interfaces
{
    /// <summary>
    /// Callback the host gives this wizard dialog.
    /// </summary>
    public interface IRegulationWizardDialogViewModelCallback : IWizardDialogViewModelCallback
    {
    }
}
