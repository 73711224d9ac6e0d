using System.Windows.Controls;
using CommonNetLib.DashboardFramework.Wizards.BaseClasses;

namespace CommonNetLib.DashboardFramework.Wizards.StartupWizard
{
    /// <summary>
    /// Interaction logic for StartupWizardView.xaml
    /// </summary>
    public partial class StartupWizardView : WizardView
    {
        public StartupWizardView()
        {
            // InitializeComponent loads this view's XAML layout; wizard behaviour comes from
            // WizardView, so keep this call first in the constructor.
            InitializeComponent();
        }
    } //class
} //_namespace
