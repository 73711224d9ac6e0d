/*
 * Code-behind for the update confirmation window: once the window handle exists, it hides the
 * minimize, maximize and close buttons, and whenever a bound TextBlock gets a new value it hands
 * that TextBlock to a TextBlockFormatter to apply bold formatting.
 */
using InstallerBL.Application.Common.Culture;
using InstallerNetLib.Views.Common;
using ProductBootstrapperUI.Properties;
using ProductBootstrapperUI.Views.Common.Helpers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using InstallerNetLib.Logging;

// ReSharper disable LocalizableElement

namespace ProductBootstrapperUI.Views.Dialogs
{
    public partial class UpdateConfirmationDialogView
    {
        private readonly TextBlockFormatter _textBlockFormatter;

        public UpdateConfirmationDialogView()
        {
            this.InitializeComponent();

            // The title bar buttons can only be changed after SourceInitialized, when the native
            // window handle exists.
            this.SourceInitialized += (x, y) =>
            {
                WindowExtensions.HideMinimizeMaximizeAndCloseButtons(this);
            };

            this._textBlockFormatter = new TextBlockFormatter();
        }

        /// <summary>
        /// TargetUpdated fires only for bindings that set NotifyOnTargetUpdated; targets that are
        /// not TextBlocks are ignored.
        /// </summary>
        private void TextBlock_TargetUpdated(object sender, DataTransferEventArgs dataTransferEventArgs)
        {
            if (dataTransferEventArgs != null)
            {
                if (dataTransferEventArgs.TargetObject is TextBlock textBlock)
                {
                    this._textBlockFormatter?.FormatBoldInTextBlock(textBlock);
                }
            }
        }
    }
}
