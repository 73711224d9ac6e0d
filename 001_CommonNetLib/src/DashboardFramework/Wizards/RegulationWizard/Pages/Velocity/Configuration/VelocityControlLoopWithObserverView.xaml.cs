using System.Windows;
using System.Windows.Controls;
using CommonNetLib.DashboardFramework.Panels;



namespace CommonNetLib.DashboardFramework.Wizards.RegulationWizard.Pages.Velocity.Configuration
{
    /// <summary>
    /// Interaktionslogik für VelocityControlLoopWithObserverView.xaml
    /// </summary>
    public partial class VelocityControlLoopWithObserverView : UserControl
    {
        public VelocityControlLoopWithObserverView()
        {
            // This builds the observer layout from XAML. Bindings and named elements exist only
            // after this call, so any later setup in the constructor belongs below it.
            InitializeComponent();
        }

        /// <summary>
        /// The observer's manual dimensioning and slider commands take the event args; each command
        /// sits in the Tag of its control, the slider drag commands in the slider's DataContext.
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
