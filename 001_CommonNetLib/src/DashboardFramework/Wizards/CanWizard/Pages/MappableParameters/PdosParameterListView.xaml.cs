/*
 * WPF user control whose code-behind adds no logic beyond loading its XAML markup.
 */
using System.Windows.Controls;

namespace CommonNetLib.DashboardFramework.Wizards.CanWizard.Pages.MappableParameters
{
    public partial class PdosParameterListView : UserControl
    {
        public PdosParameterListView()
        {
            InitializeComponent();
        }
    }
}
