using ProductBootstrapperUI.Views.Common.Helpers;

namespace ProductBootstrapperUI.Views.Dialogs
{
    #region Using

    #endregion Using

    /// <summary>
    /// Interaction logic for UninstallListConfirmationDialogView.xaml
    /// </summary>
    public partial class UninstallListConfirmationDialogView
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the uninstall list confirmation mode less dialog view class.
        /// </summary>
        public UninstallListConfirmationDialogView()
        {
            InitializeComponent();
        }

        #endregion Constructor
    }
}
