/*
 * Backs the package-removal dialog window. When a binding pushes a value into a TextBlock, that
 * TextBlock is passed to a TextBlockFormatter for bold formatting. The same handler attaches a
 * SourceInitialized handler that hides the window's minimize, maximize and close buttons.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using InstallerNetLib.Views.Common;
using ProductBootstrapperUI.Views.Common.Helpers;

namespace ProductBootstrapperUI.Views.Dialogs
{
    #region Using

    #endregion Using

    /// <summary>
    /// Interaction logic for MsiPackageRemoveDialogView.xaml
    /// </summary>
    public partial class MsiPackageRemoveDialogView
    {
        private readonly TextBlockFormatter _textBlockFormatter;

        /// <summary>
        /// Initializes a new instance of the MsiPackageRemoveDialogView class.
        /// </summary>
        public MsiPackageRemoveDialogView()
        {
            InitializeComponent();

            _textBlockFormatter = new TextBlockFormatter();
        }

        private void TextBlock_TargetUpdated(object sender, DataTransferEventArgs dataTransferEventArgs)
        {
            if (null != dataTransferEventArgs)
            {
                // Only TextBlock targets are formatted; any other element whose binding raises
                // TargetUpdated is skipped.
                if (dataTransferEventArgs.TargetObject is TextBlock textBlock)
                {
                    _textBlockFormatter?.FormatBoldInTextBlock(textBlock);
                }
            }

            SourceInitialized += OnSourceInitialized;
        }

        private void OnSourceInitialized(object sender, EventArgs e)
        {
            WindowExtensions.HideMinimizeMaximizeAndCloseButtons(this);
        }
    }
}
