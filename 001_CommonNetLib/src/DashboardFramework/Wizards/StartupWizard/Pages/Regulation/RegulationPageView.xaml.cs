/*
 * Code-behind for the regulation wizard page view; its constructor only loads the XAML layout.
 */
using System.Windows.Controls;

namespace CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Regulation
{
  public partial class RegulationPageView : UserControl
  {
    public RegulationPageView()
    {
      InitializeComponent();
    }
  }
}
