/*
 * Code-behind for the progress view user control; its constructor only loads the XAML.
 */
using System.Windows.Controls;

namespace ProductBootstrapperUI.Views.Progress
{
    /// <summary>
    /// Interaction logic for ProductProgressView.xaml
    /// </summary>
    public partial class ProductProgressView : UserControl
    {
        #region Constructors

        public ProductProgressView()
        {
            InitializeComponent();
        }


        #endregion
    }
}
