/*
 * An empty data template selector type for wizard pages that adds nothing to its base.
 */
using System.Windows;
using System.Windows.Controls;
using CommonNetLib.DashboardFramework.Wizards.BaseClasses.Pages;

namespace CommonNetLib.DashboardFramework.Wizards.BaseClasses.PageSelectors
{
    public class WizardPageSelector : DataTemplateSelector
    {
    }
}
