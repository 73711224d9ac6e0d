namespace CommonNetLib.DashboardFramework.Wizards.CanWizard.Controls
{
    /// <summary>
    ///     Interaction logic for CobIdParameterReadOnlyView.xaml
    /// </summary>
    public partial class CobIdParameterReadOnlyViewModel
    {
        /// <summary>
        /// Despite the name, this is a view: the XAML shows CobBaseId as hex in a label with no
        /// editing.
        /// </summary>
        public CobIdParameterReadOnlyViewModel()
        {
            InitializeComponent();
        }
    }
}
