/*
 * Code-behind for the use-case list view; it loads the XAML layout and adds no logic.
 */
using System.Windows.Controls;
using System.Windows;

namespace ProductBootstrapperUI.Views.ProductInstallation.UseCases
{
    public partial class UseCasesView : UserControl
    {
        #region CONSTRUCTOR
        public UseCasesView()
        {
            InitializeComponent();
        }
        #endregion
    }
}
