/*
 * Code-behind for a startup wizard page, a WizardPageView whose XAML-defined content is built on
 * construction.
 */
using System.Windows.Controls;
using CommonNetLib.DashboardFramework.Wizards.BaseClasses.Pages;

namespace CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages
{
    public partial class StartupWizardPageView : WizardPageView
    {
        public StartupWizardPageView()
        {
            // Loads the XAML markup; without this call the page shows no content.
            InitializeComponent();
        }
    } //class
} //_namespace
