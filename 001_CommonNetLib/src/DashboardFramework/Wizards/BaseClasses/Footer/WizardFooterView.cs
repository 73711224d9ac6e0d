/*
 * A WPF UserControl subclass with only an empty constructor.
 */
using System.Windows.Controls;

namespace CommonNetLib.DashboardFramework.Wizards.BaseClasses.Footer
{
    public class WizardFooterView : UserControl
    {
        public WizardFooterView()
        {
        }
    }
}
