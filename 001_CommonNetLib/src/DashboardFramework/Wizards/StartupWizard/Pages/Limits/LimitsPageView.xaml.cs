/*
 * Code-behind of the limits page view; it only loads its markup through InitializeComponent.
 */
using System.Windows.Controls;

namespace CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Limits
{
    public partial class LimitsPageView : UserControl
    {
        public LimitsPageView()
        {
            InitializeComponent();
        }
    }
}
