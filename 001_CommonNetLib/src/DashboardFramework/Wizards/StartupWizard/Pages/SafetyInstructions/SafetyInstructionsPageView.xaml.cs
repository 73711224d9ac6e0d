/*
 * Code-behind for the safety-instructions wizard page view; its constructor only loads the
 * XAML-defined content.
 */
using System.Windows.Controls;

namespace CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.SafetyInstructions
{
  public partial class SafetyInstructionsPageView : UserControl
  {
    public SafetyInstructionsPageView()
    {
      InitializeComponent();
    }
  }
}
