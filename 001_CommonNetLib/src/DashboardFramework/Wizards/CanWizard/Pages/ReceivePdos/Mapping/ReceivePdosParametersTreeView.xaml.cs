using System.Windows.Controls;
using CommonNetLib.DashboardFramework.Panels;

namespace CommonNetLib.DashboardFramework.Wizards.CanWizard.Pages.ReceivePdos.Mapping
{
	/// <summary>
	/// Interaction logic for ReceivePdosParametersTreeView.xaml
	/// </summary>
	public partial class ReceivePdosParametersTreeView : UserControl
	{
		public ReceivePdosParametersTreeView()
		{
			// InitializeComponent loads the paired XAML; anything touching its elements must run
			// after this call.
			InitializeComponent();
		}

		private void OnCommandSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			PanelTemplates.ExecuteTagCommand(sender, e);
		}
	}
}
