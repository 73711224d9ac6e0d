using System.Windows;
using System.Windows.Controls;

namespace CommonNetLib.DashboardFramework.Wizards.RegulationWizard.Pages.Velocity.Configuration
{
    public partial class TestSignalView : UserControl
    {
        /// <summary>
        /// Partial class: the XAML build merges its generated half into this one.
        /// </summary>
        public TestSignalView()
        {
            // Loads the XAML layout; named elements are null before this call.
            InitializeComponent();
        }
    }
}
