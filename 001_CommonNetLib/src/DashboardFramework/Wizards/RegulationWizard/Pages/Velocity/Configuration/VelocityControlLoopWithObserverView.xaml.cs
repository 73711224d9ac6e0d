using System.Windows;
using System.Windows.Controls;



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
    }
}
