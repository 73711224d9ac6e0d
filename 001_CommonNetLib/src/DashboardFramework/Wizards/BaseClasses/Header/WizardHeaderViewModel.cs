/*
 * A view model derived from UiElementViewModel that adds nothing except passing a fixed name
 * string to its base constructor.
 */
using CommonNetLib.DashboardFramework.BaseClasses.UiElement;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;

namespace CommonNetLib.DashboardFramework.Wizards.BaseClasses.Header
{
    public class WizardHeaderViewModel : UiElementViewModel
    {
        public WizardHeaderViewModel()
            : base("WizardHeaderViewModel")
        {
        }
    }
}
