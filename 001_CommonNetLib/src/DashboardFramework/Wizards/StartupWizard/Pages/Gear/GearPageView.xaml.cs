/*
 * Code-behind of the gear page view; it only loads its markup through InitializeComponent.
 */
using System.Windows.Controls;

namespace CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Gear
{
    public partial class GearPageView : UserControl
    {
        public GearPageView()
        {
            InitializeComponent();
        }
    }
}
