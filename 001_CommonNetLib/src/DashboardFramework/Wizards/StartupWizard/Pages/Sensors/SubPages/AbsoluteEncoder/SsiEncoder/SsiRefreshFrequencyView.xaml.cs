#region using

using System.Windows;
using System.Windows.Controls;

#endregion

namespace CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Sensors.SubPages.AbsoluteEncoder.SsiEncoder
{
    /// <summary>
    /// Interaction logic for SsiRefreshFrequencyView.xaml
    /// </summary>
    public partial class SsiRefreshFrequencyView : UserControl
    {
        #region constructors and destructors
        /// <summary>
        /// Only loads the markup.
        /// </summary>
        public SsiRefreshFrequencyView()
        {
            // Must run first in the constructor; named markup elements stay null until it has run.
            InitializeComponent();
            
        }

        #endregion
    }
}
