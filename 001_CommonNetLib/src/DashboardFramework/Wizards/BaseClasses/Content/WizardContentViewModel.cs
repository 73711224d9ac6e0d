/*
 * Base view model for wizard content that only hands a fixed name to its base class.
 */
using CommonNetLib.DashboardFramework.BaseClasses.UiElement;

namespace CommonNetLib.DashboardFramework.Wizards.BaseClasses.Content
{
    public class WizardContentViewModel : UiElementViewModel
    {
        public WizardContentViewModel()
            : base("WizardContentViewModel")
        {
        }
    }
}
