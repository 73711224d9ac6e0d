/*
 * Code-behind for a regulation wizard page that derives from WizardPageView and whose constructor
 * only loads its XAML markup.
 */
using CommonNetLib.DashboardFramework.Wizards.BaseClasses.Pages;
using System.Windows;

namespace CommonNetLib.DashboardFramework.Wizards.RegulationWizard.Pages
{
    /// <summary>
    /// Interaction logic for RegulationWizardPageView.xaml
    /// </summary>
    public partial class RegulationWizardPageView : WizardPageView
    {
        public RegulationWizardPageView()
        {
            // Builds the controls declared in the paired XAML; without this call the page has no
            // visual content.
            InitializeComponent();
        }
    }
}
