using System.Windows;
using System.Windows.Controls;
using CommonNetLib.DashboardFramework.Panels;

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

        /// <summary>
        /// The manual dimensioning command takes the click event args; the command sits in the Tag.
        /// </summary>
        private void OnCommandClick(object sender, RoutedEventArgs e)
        {
            PanelTemplates.ExecuteTagCommand(sender, e);
        }
    }
}
