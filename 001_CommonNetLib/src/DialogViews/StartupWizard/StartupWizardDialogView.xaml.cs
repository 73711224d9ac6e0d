using CommonNetLib.DialogViews.BaseClasses.Dialog;

namespace CommonNetLib.DialogViews.StartupWizard
{
    /// <summary>
    /// View the host shows for the StartupWizardDialogViewModel it sets as DataContext; the host loads
    /// it through InitializeComponent(langCode).
    /// </summary>
    public partial class StartupWizardDialogView : DialogView
    {
    }
}
