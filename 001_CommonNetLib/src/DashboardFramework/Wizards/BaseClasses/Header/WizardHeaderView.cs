/*
 * A WPF UserControl subclass with only an empty constructor.
 */
using System.Windows.Controls;

namespace CommonNetLib.DashboardFramework.Wizards.BaseClasses.Header
{
    public class WizardHeaderView : UserControl
    {
        public WizardHeaderView()
        {
        }
    }
}
