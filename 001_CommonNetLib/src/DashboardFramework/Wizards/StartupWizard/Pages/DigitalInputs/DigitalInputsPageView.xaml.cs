/*
 * WPF code-behind that builds the page's XAML layout and hands every selection change it receives
 * to the shared PanelTemplates.ExecuteTagCommand handler.
 */
using System.Windows.Controls;
using CommonNetLib.DashboardFramework.Panels;

namespace CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.DigitalInputs
{
	/// <summary>
	/// Interaction logic for DigitalInputsPageView.xaml
	/// </summary>
	public partial class DigitalInputsPageView : UserControl
	{
		public DigitalInputsPageView()
		{
			InitializeComponent();
		}

		private void OnCommandSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// Sender and event args pass through unchanged, so the handler sees the control that
			// raised the change.
			PanelTemplates.ExecuteTagCommand(sender, e);
		}
	}
}
