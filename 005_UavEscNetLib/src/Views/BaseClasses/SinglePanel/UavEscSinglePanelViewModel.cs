namespace UavEscNetLib.Views.BaseClasses.SinglePanel
{
    /// <summary>
    /// The single panel view model class.
    /// </summary>
    public class UavEscSinglePanelViewModel : CommonNetLib.Views.BaseClasses.SinglePanel.SinglePanelViewModel
    {
        #region Methods

        /// <summary>
        /// Hides the header and shows the panel.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if is loaded; otherwise, <c>false</c>.
        /// </returns>
        public override bool Show()
        {
            // The header is hidden before the base class shows the panel, so it never appears even
            // briefly; the base result is passed through unchanged.
            this.InitHeaderVisibility(false);
            return base.Show();
        }
        #endregion
    }
}
