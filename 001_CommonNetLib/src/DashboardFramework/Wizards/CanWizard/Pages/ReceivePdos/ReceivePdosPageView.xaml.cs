/*
 * Backs a WPF user control whose whole layout comes from its XAML markup.
 */
using System.Windows.Controls;

namespace CommonNetLib.DashboardFramework.Wizards.CanWizard.Pages.ReceivePdos
{
    /// <summary>
    /// ReceivePdosPageView.xaml 的交互逻辑
    /// </summary>
    public partial class ReceivePdosPageView : UserControl
    {
        public ReceivePdosPageView()
        {
            // Loads that markup; without this call the control would show nothing.
            InitializeComponent();
        }
    }
}
