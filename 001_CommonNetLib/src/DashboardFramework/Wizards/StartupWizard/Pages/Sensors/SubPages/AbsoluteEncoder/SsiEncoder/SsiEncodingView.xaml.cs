#region using

using System.Windows;
using System.Windows.Controls;

#endregion

namespace CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Sensors.SubPages.AbsoluteEncoder.SsiEncoder
{
    /// <summary>
    /// Interaction logic for SsiEncodingView.xaml
    /// </summary>
    public partial class SsiEncodingView : UserControl
    {
        #region constructors and destructors
        /// <summary>
        /// Only loads the markup; the panel adds no code-behind logic, so any data context or
        /// bindings must come from whoever hosts this view.
        /// </summary>
        public SsiEncodingView()
        {
            // InitializeComponent builds the controls declared in the markup; without it the panel
            // shows nothing.
            InitializeComponent();
            
        }

        #endregion
    }
}
