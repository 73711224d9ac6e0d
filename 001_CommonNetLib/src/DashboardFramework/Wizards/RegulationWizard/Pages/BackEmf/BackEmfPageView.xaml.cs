/*
 * Code-behind for the BackEmf wizard page view, which only builds the control's XAML-defined
 * content when it is constructed.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace CommonNetLib.DashboardFramework.Wizards.RegulationWizard.Pages.BackEmf
{
    /// <summary>
    /// Interaction logic for BackEmfPageView.xaml
    /// </summary>
    public partial class BackEmfPageView : UserControl
    {
        public BackEmfPageView()
        {
            InitializeComponent();
        }
    }
}
