/*
 * WPF user control code-behind that only loads its XAML-declared layout when constructed.
 */
using System.Windows.Controls;

namespace CommonNetLib.DashboardFramework.Wizards.CanWizard.Pages.ErrorProtocol
{
    public partial class ErrorProtocolPageView : UserControl
    {
        public ErrorProtocolPageView()
        {
            InitializeComponent();
        }
    }
}
