/*
 * Constructs a WPF user control whose content is defined by its XAML markup.
 */
using System.Runtime.Serialization.Json;
using System.Windows;
using System.Windows.Controls;

namespace CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Commutation
{
    /// <summary>
	/// Interaction logic for CommutationPageView.xaml
	/// </summary>
	public partial class CommutationPageView : UserControl
	{
        public CommutationPageView()
		{
			// Loads the XAML and connects its named elements; without this call the control shows
			// nothing.
			this.InitializeComponent();
		}
	}
}
