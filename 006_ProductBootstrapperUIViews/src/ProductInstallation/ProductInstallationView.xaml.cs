using System.Windows.Controls;
using System.Windows;

namespace ProductBootstrapperUI.Views.ProductInstallation
{
    public partial class ProductInstallationView : UserControl
    {
        #region CONSTRUCTOR

        /// <summary>
        /// Layout and bindings come from the XAML; the DataContext is set from outside.
        /// </summary>
        public ProductInstallationView()
        {
            InitializeComponent();
        }

        #endregion

        /// <summary>
        /// Hands the tab change to the view model, which saves the tab that is left.
        /// </summary>
        private void OnTabControlSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ((ProductInstallationViewModel)DataContext).TabControlSelectionChanged.Execute(e);
        }
    }
}
