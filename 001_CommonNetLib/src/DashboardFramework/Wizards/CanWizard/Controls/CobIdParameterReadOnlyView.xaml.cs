namespace CommonNetLib.DashboardFramework.Wizards.CanWizard.Controls
{
    /// <summary>
    ///     Interaction logic for CobIdParameterReadOnlyView.xaml
    /// </summary>
    public partial class CobIdParameterReadOnlyView
    {
        /// <summary>
        /// Builds the visual tree from the XAML, which shows CobBaseId as hex in a label with no
        /// editing.
        /// </summary>
        public CobIdParameterReadOnlyView()
        {
            InitializeComponent();
        }
    }
}
