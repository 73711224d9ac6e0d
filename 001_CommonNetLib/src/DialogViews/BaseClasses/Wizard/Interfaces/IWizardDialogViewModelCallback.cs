/*
 * Callbacks a wizard dialog's view model raises when the wizard finishes, closes or is canceled;
 * closing also passes the result and the modified parameter dictionary.
 */
using CommonNetLib.DialogViews.BaseClasses.Wizard.Definitions;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile;

namespace CommonNetLib.DialogViews.BaseClasses.Wizard.Interfaces
{
    public interface IWizardDialogViewModelCallback
    {
        bool WizardFinished();
        bool WizardClosing(WizardDialogResult dialogResult, ParameterDictionaryProxy modifiedParameterDictionary);
        bool WizardCanceled();
    }
}
