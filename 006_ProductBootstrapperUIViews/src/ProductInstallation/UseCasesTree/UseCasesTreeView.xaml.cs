/*
 * Code-behind that only loads the use-cases tree view defined in XAML.
 */
using System.Windows.Controls;

namespace ProductBootstrapperUI.Views.ProductInstallation.UseCasesTree
{
    public partial class UseCasesTreeView : UserControl
    {
        public UseCasesTreeView()
        {
            InitializeComponent();
        }
    }
}
