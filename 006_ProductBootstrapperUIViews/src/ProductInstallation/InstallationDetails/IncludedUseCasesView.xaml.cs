/*
 * Code-behind for a WPF user control; the constructor loads its XAML layout through
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace ProductBootstrapperUI.Views.ProductInstallation.InstallationDetails
{
    /// <summary>
    /// Interaction logic for IncludedUseCasesView.xaml
    /// </summary>
    public partial class IncludedUseCasesView : UserControl
    {
    
        public IncludedUseCasesView()
        {
            InitializeComponent();
        }
    }
}
