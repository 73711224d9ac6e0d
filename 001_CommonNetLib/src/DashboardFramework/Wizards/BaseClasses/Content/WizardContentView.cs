/*
 * An empty user control type that serves as a base for wizard content views.
 */
using System.Windows.Controls;

namespace CommonNetLib.DashboardFramework.Wizards.BaseClasses.Content
{
    public class WizardContentView : UserControl
    {
    }
}
