/*
 * Carries an installation notice: a reset flag, an error message, and whether installation should
 * be blocked.
 */
using System;

namespace ProductBootstrapperUI.Views.ProductInstallation.Events
{
    public class ProductInstallationEventArgs : EventArgs
    {
        #region Accessors

        public bool Reset { get; set; }
        public string ErrorMessage { get; set; }
        public bool BlockInstallation { get; set; }

        #endregion
    }
}
