#region using

using System.Windows;
using System.Windows.Controls;
using CommonNetLib.DashboardFramework.Panels;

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

        /// <summary>
        /// The encoding type is written by its selection command, which takes the event args.
        /// </summary>
        private void OnCommandSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            PanelTemplates.ExecuteTagCommand(sender, e);
        }

        #endregion
    }
}
