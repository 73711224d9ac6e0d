/*
 * WPF user control with no logic of its own; construction just builds the layout declared in
 * markup.
 */
using System.Windows;
using System.Windows.Controls;


namespace CommonNetLib.DashboardFramework.Wizards.RegulationWizard.Pages.Velocity.Configuration
{
    /// <summary>
    /// Interaktionslogik für VelocityControlLoopWithLowPassFilterView.xaml
    /// </summary>
    public partial class VelocityControlLoopWithLowPassFilterView : UserControl
    {
        public VelocityControlLoopWithLowPassFilterView()
        {
            // Builds the elements declared in the XAML; skipping it leaves the control empty.
            InitializeComponent();
        }
    }
}
