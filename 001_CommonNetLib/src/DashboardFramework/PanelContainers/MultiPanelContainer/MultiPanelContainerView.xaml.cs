/*
 * Links this user control to its view model: whenever the data context changes, an outgoing
 * MultiPanelContainerViewModel gets InitView(null) and an incoming one gets InitView(this).
 */
namespace CommonNetLib.DashboardFramework.PanelContainers.MultiPanelContainer
{
    using System.Windows;
    using System.Windows.Controls;



    /// <summary>
    /// Interaction logic for MultiPanelContainerView.xaml
    /// </summary>
    public partial class MultiPanelContainerView : UserControl
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="MultiPanelContainerView"/> class.
        /// </summary>
        public MultiPanelContainerView()
        {
            this.InitializeComponent();
        }
        #endregion


        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Only values of type MultiPanelContainerViewModel match, so a null or other data
            // context is skipped on either side.
            if (e.OldValue as MultiPanelContainerViewModel is MultiPanelContainerViewModel oldDC)
            {
                oldDC.InitView(null);
            }

            // The old view model is handed null before the new one receives this control.
            if (e.NewValue as MultiPanelContainerViewModel is MultiPanelContainerViewModel newDC)
            {
                newDC.InitView(this);
            }
        }
    }
}
