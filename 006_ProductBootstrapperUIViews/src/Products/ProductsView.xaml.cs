using System.Windows.Controls;

namespace ProductBootstrapperUI.Views.Products
{
    /// <summary>
    /// Interaction logic for ProductsView.xaml
    /// </summary>
    public partial class ProductsView : UserControl
    {
        public ProductsView()
        {
            // Builds the three equal-height rows, each with its own vertical scroll bar.
            InitializeComponent();
        }
    }
}
