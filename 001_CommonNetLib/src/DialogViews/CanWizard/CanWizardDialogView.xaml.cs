using CommonNetLib.DialogViews.BaseClasses.Dialog;

namespace CommonNetLib.DialogViews.CanWizard
{
    /// <summary>
    /// View the host shows for the CanWizardDialogViewModel it sets as DataContext; the host loads
    /// it through InitializeComponent(langCode).
    /// </summary>
    public partial class CanWizardDialogView : DialogView
    {
    }
}
