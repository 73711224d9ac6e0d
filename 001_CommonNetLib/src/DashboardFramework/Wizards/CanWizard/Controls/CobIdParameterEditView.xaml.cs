namespace CommonNetLib.DashboardFramework.Wizards.CanWizard.Controls
{
    /// <summary>
    ///     Interaction logic for CobIdParameterEditView.xaml
    /// </summary>
    public partial class CobIdParameterEditView
    {
        /// <summary>
        /// Builds the visual tree from the XAML; the hex text box binds CobBaseId two-way and
        /// reports conversion exceptions as validation errors.
        /// </summary>
        public CobIdParameterEditView()
        {
            InitializeComponent();
        }
    }
}
