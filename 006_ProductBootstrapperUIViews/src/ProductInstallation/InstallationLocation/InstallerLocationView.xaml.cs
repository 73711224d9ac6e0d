using System.Windows.Controls;

namespace ProductBootstrapperUI.Views.ProductInstallation.InstallationLocation
{
    /// <summary>
    /// Location page of the product installation, with the button that starts it.
    /// </summary>
    public partial class InstallerLocationView : UserControl
    {
        public InstallerLocationView()
        {
            InitializeComponent();
        }
    }
}
