/*
 * WPF user control whose constructor just builds the visual tree declared in its XAML markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.DeviceControl
{
    /// <summary>
    /// Interaction logic for DeviceControlPageView.xaml
    /// </summary>
    public partial class DeviceControlPageView : UserControl
    {
        #region Public Constructors

        public DeviceControlPageView()
        {
            // Builds the XAML-declared elements; any code touching named elements must run after
            // this call.
            InitializeComponent();
        }

        #endregion Public Constructors
    }
}
