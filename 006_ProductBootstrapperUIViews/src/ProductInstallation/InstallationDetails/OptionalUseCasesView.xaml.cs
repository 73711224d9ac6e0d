/*
 * Code-behind for the optional use cases view; its constructor only loads the XAML-defined content
 * through InitializeComponent.
 */
using System.Windows.Controls;

namespace ProductBootstrapperUI.Views.ProductInstallation.InstallationDetails
{
    /// <summary>
    /// Interaktionslogik für OptionalUseCasesView.xaml
    /// </summary>
    public partial class OptionalUseCasesView : UserControl
    {
        public OptionalUseCasesView()
        {
            InitializeComponent();
        }
    }
}
