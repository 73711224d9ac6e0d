/*
 * Code-behind for the uninstall confirmation window, which loads its XAML and hides the title-bar
 * buttons once a native window exists.
 */
namespace ProductBootstrapperUI.Views.Dialogs
{
    using System.Windows;

    using InstallerNetLib.Views.Common;

    /// <summary>
    /// Interaction logic for extended UninstallConfirmationDialogView.xaml
    /// </summary>
    public partial class UninstallConfirmationDialogView : Window
    {
        public UninstallConfirmationDialogView()
        {
            this.InitializeComponent();

            // The call waits for SourceInitialized, which WPF raises once the window's native
            // handle has been created.
            this.SourceInitialized += (x, y) => this.HideMinimizeMaximizeAndCloseButtons();
        }
    }
}
