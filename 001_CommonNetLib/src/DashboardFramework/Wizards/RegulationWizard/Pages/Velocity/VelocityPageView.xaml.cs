/*
 * Code-behind for the velocity page, a plain UserControl rather than a WizardPageView, which only
 * loads its XAML markup.
 */
using System.Windows.Controls;

namespace CommonNetLib.DashboardFramework.Wizards.RegulationWizard.Pages.Velocity
{
    /// <summary>
    /// Interaction logic for VelocityPageView.xaml
    /// </summary>
    public partial class VelocityPageView : UserControl
    {
        public VelocityPageView()
        {
            InitializeComponent();
        }
    }
}
