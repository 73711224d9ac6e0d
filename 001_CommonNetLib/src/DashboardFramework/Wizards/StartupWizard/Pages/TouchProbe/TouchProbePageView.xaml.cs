/*
 * Code-behind for a WPF user control whose constructor only loads the content declared in its
 * XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.TouchProbe
{
    /// <summary>
    /// Interaction logic for TouchProbePageView.xaml
    /// </summary>
    public partial class TouchProbePageView : UserControl
    {
        public TouchProbePageView()
        {
            // Without this call, the elements declared in the XAML are never created.
            this.InitializeComponent();
        }
    }
}
