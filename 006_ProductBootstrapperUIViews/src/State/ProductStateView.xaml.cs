using System.Windows.Controls;

namespace ProductBootstrapperUI.Views.State
{
    /// <summary>
    /// One product of the products page with its state and its action buttons.
    /// </summary>
    public partial class ProductStateView : UserControl
    {
        public ProductStateView()
        {
            InitializeComponent();
        }
    }
}
