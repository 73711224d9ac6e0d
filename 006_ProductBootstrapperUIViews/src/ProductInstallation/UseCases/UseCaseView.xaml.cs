/*
 * Code-behind for the single use-case view; the constructor only loads its XAML layout.
 */
using System.Windows.Controls;

namespace ProductBootstrapperUI.Views.ProductInstallation.UseCases
{
    /// <summary>
    /// Interaction logic for UseCaseView.xaml
    /// </summary>
    public partial class UseCaseView : UserControl
    {
        #region CONSTRUCTOR

        public UseCaseView()
        {
            InitializeComponent();
        }

        #endregion
    }
}
