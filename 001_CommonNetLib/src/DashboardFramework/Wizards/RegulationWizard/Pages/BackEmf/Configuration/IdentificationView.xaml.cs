/*
 * Code-behind for a WPF user control that only loads its XAML layout and adds no logic of its own.
 */
using System.Windows.Controls;

namespace CommonNetLib.DashboardFramework.Wizards.RegulationWizard.Pages.BackEmf.Configuration
{
    /// <summary>
    ///     Interaction logic for IdentificationView.xaml
    /// </summary>
    public partial class IdentificationView : UserControl
    {
        #region Constructors and Destructors

        public IdentificationView()
        {
            // Builds the control's content from its XAML markup; without this call the control
            // shows nothing.
            this.InitializeComponent();
        }
        #endregion
    }
}
