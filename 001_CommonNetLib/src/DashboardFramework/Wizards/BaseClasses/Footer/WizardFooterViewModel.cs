/*
 * A view model derived from UiElementViewModel that passes a fixed name string to its base. Its
 * three button-enabling methods have empty bodies here and are virtual, so subclasses override
 * them.
 */
using CommonNetLib.DashboardFramework.BaseClasses.UiElement;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;

namespace CommonNetLib.DashboardFramework.Wizards.BaseClasses.Footer
{
    public class WizardFooterViewModel : UiElementViewModel
    {
        public WizardFooterViewModel()
            : base("WizardFooterViewModel")
        {
        }
        public virtual void EnableFinishButton(bool enable)
        {
        }

        public virtual void EnableCancelButton(bool enable)
        {
        }

        public virtual void EnableNavigationButtons(bool enable)
        {
        }
    }
}
