/*
 * WPF code-behind for a user control that adds no logic beyond loading its XAML-defined content.
 */
using System.Windows.Controls;

namespace CommonNetLib.DashboardFramework.Wizards.CanWizard.Pages.ReceivePdos.Mapping
{
	/// <summary>
	/// Interaction logic for ReceivePdosParametersTreeView.xaml
	/// </summary>
	public partial class ReceivePdosParametersTreeView : UserControl
	{
		public ReceivePdosParametersTreeView()
		{
			// Without this call, the elements declared in the XAML are never created.
			InitializeComponent();
		}
	}
}
