/*
 * Backs a WPF user control whose content is declared entirely in its XAML.
 */
namespace CommonNetLib.DashboardFramework.Wizards.CanWizard.Pages.ServiceDataObjects
{
    using System.Windows.Controls;

    /// <summary>
    /// ServiceDataObjectsPageView.xaml 的交互逻辑
    /// </summary>
    public partial class ServiceDataObjectsPageView : UserControl
    {
        public ServiceDataObjectsPageView()
        {
            // Builds the control from its markup, so it must run before any named element is used.
            InitializeComponent();
        }

    }
}
