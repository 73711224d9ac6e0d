/*
 * Code-behind for the components view; its constructor only loads the XAML-defined content through
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace ProductBootstrapperUI.Views.ProductInstallation.Components
{
    /// <summary>
    /// Interaktionslogik für ComponentsView.xaml
    /// </summary>
    public partial class ComponentsView : UserControl
    {
        public ComponentsView()
        {
            InitializeComponent();
        }
    }
}
