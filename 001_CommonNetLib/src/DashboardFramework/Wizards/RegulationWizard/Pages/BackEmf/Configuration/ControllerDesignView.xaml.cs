using System.Windows.Controls;

namespace CommonNetLib.DashboardFramework.Wizards.RegulationWizard.Pages.BackEmf.Configuration
{
    /// <summary>
    /// Interaction logic for ControllerDesignView.xaml
    /// </summary>
    public partial class ControllerDesignView : UserControl
    {
        /// <summary>
        /// Code-behind only; the controller design layout and bindings come entirely from
        /// ControllerDesignView.xaml.
        /// </summary>
        public ControllerDesignView()
        {
            // Must run first: it loads the markup and creates the named elements declared there.
            InitializeComponent();
        }
    }
}
