/*
 * Code-behind for a WPF user control; the constructor loads its XAML layout through
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace ProductBootstrapperUI.Views.ProductInstallation.InstallationDetails
{
    /// <summary>
    /// Interaction logic for InstallationDetailsView.xaml
    /// </summary>
    public partial class InstallationDetailsView : UserControl
    {
        public InstallationDetailsView()
        {
            InitializeComponent();
        }
    }
}
