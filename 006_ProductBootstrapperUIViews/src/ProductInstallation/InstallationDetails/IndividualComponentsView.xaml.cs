using System.Windows.Controls;

namespace ProductBootstrapperUI.Views.ProductInstallation.InstallationDetails
{
    /// <summary>
    /// The components chosen on their own, in the installation details.
    /// </summary>
    public partial class IndividualComponentsView : UserControl
    {
        public IndividualComponentsView()
        {
            InitializeComponent();
        }
    }
}
