/*
 * WPF user control code-behind that only loads its XAML layout.
 */
using System.Windows.Controls;

namespace CommonNetLib.DashboardFramework.Panels.CommandAnalyzerPanel.Controls
{
    /// <summary>
    /// Interaction logic for DetailsView.xaml
    /// </summary>
    public partial class DetailsView : UserControl
    {
        public DetailsView()
        {
            // Builds the XAML-declared content; without it the control shows nothing.
            this.InitializeComponent();
        }
    }
}
