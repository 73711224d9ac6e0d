/*
 * Backs a WPF user control whose whole layout is declared in its XAML.
 */
using System.Windows.Controls;

namespace CommonNetLib.DashboardFramework.Wizards.CanWizard.Pages.TransmitPdos.Mapping
{
    /// <summary>
    /// TransmitPdosParametersTreeView.xaml 的交互逻辑
    /// </summary>
    public partial class TransmitPdosParametersTreeView : UserControl
    {
        public TransmitPdosParametersTreeView()
        {
            // Builds the visual tree from the markup; without this call nothing would render.
            InitializeComponent();
        }
    }
}
