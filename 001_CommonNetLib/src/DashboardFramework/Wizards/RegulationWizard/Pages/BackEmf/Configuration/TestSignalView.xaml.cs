using System.Windows;
using System.Windows.Controls;
using CommonNetLib.DashboardFramework.Panels;

namespace CommonNetLib.DashboardFramework.Wizards.RegulationWizard.Pages.BackEmf.Configuration
{
    /// <summary>
    ///     TestSignalView.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class TestSignalView : UserControl
    {
        #region Constructors and Destructors

        /// <summary>
        /// Same rule as the identification view: the markup must load through InitializeComponent
        /// before any code reaches named elements of this page.
        /// </summary>
        public TestSignalView()
        {
            this.InitializeComponent();
        }
        #endregion

        /// <summary>
        /// The signal type command takes the selection event args; the command sits in the Tag.
        /// </summary>
        private void OnCommandSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            PanelTemplates.ExecuteTagCommand(sender, e);
        }
    }
}
