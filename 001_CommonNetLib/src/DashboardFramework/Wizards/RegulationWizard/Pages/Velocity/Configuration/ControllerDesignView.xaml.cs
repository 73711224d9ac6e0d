using System.Windows;
using System.Windows.Controls;
using CommonNetLib.DashboardFramework.Panels;
using System.Windows.Media.Effects;
using System.Windows.Media.Animation;
namespace CommonNetLib.DashboardFramework.Wizards.RegulationWizard.Pages.Velocity.Configuration
{
    /// <summary>
    /// Interaction logic for ControllerDesignView.xaml
    /// </summary>
    public partial class ControllerDesignView : UserControl 
    {
        /// <summary>
        /// Holds no logic of its own; the page's layout comes entirely from
        /// ControllerDesignView.xaml.
        /// </summary>
        public ControllerDesignView()
        {
            // Must run first so the XAML layout exists before anything touches this control.
            InitializeComponent();
        }

        /// <summary>
        /// The manual dimensioning and slider commands take the event args; each command sits in the
        /// Tag of its control, the slider drag commands in the slider's DataContext.
        /// </summary>
        private void OnCommandClick(object sender, RoutedEventArgs e)
        {
            PanelTemplates.ExecuteTagCommand(sender, e);
        }

        private void OnCommandValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            PanelTemplates.ExecuteTagCommand(sender, e);
        }

        private void OnCommandDrag(object sender, RoutedEventArgs e)
        {
            PanelTemplates.ExecuteDragCommand(sender, e);
        }
    }
}
