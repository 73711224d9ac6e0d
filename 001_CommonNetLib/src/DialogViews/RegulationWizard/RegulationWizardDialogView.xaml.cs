using CommonNetLib.DialogViews.BaseClasses.Dialog;

namespace CommonNetLib.DialogViews.RegulationWizard
{
    /// <summary>
    /// View the host shows for the RegulationWizardDialogViewModel it sets as DataContext; the host loads
    /// it through InitializeComponent(langCode).
    /// </summary>
    public partial class RegulationWizardDialogView : DialogView
    {
    }
}
