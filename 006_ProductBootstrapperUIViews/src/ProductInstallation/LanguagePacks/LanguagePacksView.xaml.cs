/*
 * Code-behind that only loads the language packs view defined in XAML.
 */
using System.Windows.Controls;

namespace ProductBootstrapperUI.Views.ProductInstallation.LanguagePacks
{
    public partial class LanguagePacksView : UserControl
    {
        public LanguagePacksView()
        {
            InitializeComponent();
        }
    }
}
