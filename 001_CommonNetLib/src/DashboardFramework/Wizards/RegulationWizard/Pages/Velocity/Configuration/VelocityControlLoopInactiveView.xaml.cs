/*
 * WPF user control whose code-behind adds no behaviour; the constructor only loads the
 * markup-defined content.
 */
using System.Windows;
using System.Windows.Controls;



namespace CommonNetLib.DashboardFramework.Wizards.RegulationWizard.Pages.Velocity.Configuration
{
    /// <summary>
    /// Interaktionslogik für VelocityControlLoopInactiveView.xaml
    /// </summary>
    public partial class VelocityControlLoopInactiveView : UserControl
    {
        public VelocityControlLoopInactiveView()
        {
            // Loads the control tree from the paired XAML; without it the control shows nothing.
            InitializeComponent();
        }
    }
}
