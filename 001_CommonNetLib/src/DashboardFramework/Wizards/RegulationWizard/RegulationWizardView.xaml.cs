/*
 * Code-behind for the regulation wizard window content, derived from WizardView, whose constructor
 * only loads its declared XAML layout.
 */
using CommonNetLib.DashboardFramework.Wizards.BaseClasses;
using System.Windows;

namespace CommonNetLib.DashboardFramework.Wizards.RegulationWizard
{
    /// <summary>
    /// Interaction logic for RegulationWizardView.xaml
    /// </summary>
    public partial class RegulationWizardView : WizardView
    {
        public RegulationWizardView()
        {
            // Builds the controls declared in the paired XAML before the view is shown.
            InitializeComponent();
        }
    }
}
