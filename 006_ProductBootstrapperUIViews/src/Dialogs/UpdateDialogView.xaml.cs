using System;
using System.Windows;
using InstallerNetLib.Views.Common;

namespace ProductBootstrapperUI.Views.Dialogs
{
    #region Using

    #endregion Using

    /// <summary>
    /// Interaction logic for UpdateDialogView.xaml
    /// </summary>
    public partial class UpdateDialogView
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the product update mode less dialog view class.
        /// </summary>
        public UpdateDialogView()
        {
            InitializeComponent();

            // The window handle exists only once SourceInitialized fires, so the caption buttons
            // are hidden there rather than in the constructor.
            SourceInitialized += OnSourceInitialized;
        }

        #endregion Constructor

        #region Public Methods

        #endregion Public Methods

        #region Protected Methods

        #endregion Protected Methods

        #region Private Methods

        #endregion Private Methods

        #region Event Handling

        private void OnSourceInitialized(object sender, EventArgs e)
        {
            // With no close button the user leaves the dialog only through the Update or Cancel
            // commands, which raise the matching events.
            WindowExtensions.HideMinimizeMaximizeAndCloseButtons(this);
        }

        #endregion Event Handling
    }
}
