/*
 * Binds the window to its view model and closes it when the view model raises RequestDialogClose.
 * Once SourceInitialized fires, when WPF has created the native window handle, it hides the
 * title-bar minimize, maximize and close buttons.
 */
using InstallerNetLib.Views.Common;
using System.Windows;
using System.Windows.Interop;

namespace InstallerBL.Views.Dialogs.ErrorMessages
{
    /// <summary>
    /// Interaction logic for ErrorMessageConfirmationDialogView.xaml
    /// </summary>
    public partial class ErrorMessageConfirmationDialogView : Window
    {
        public ErrorMessageConfirmationDialogView(ErrorMessageConfirmationDialogViewModel viewModel)
        {
            InitializeComponent();

            DataContext = viewModel;

            viewModel.RequestDialogClose += (sender, args) => { Close(); };

            SourceInitialized += (x, y) =>
            {
                this.HideMinimizeMaximizeAndCloseButtons();
            };
        }
    }
}
