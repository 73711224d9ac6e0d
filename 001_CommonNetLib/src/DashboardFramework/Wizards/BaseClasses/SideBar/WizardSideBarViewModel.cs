/*
 * A UI element view model that only passes a fixed identifier to its base constructor.
 */
using CommonNetLib.DashboardFramework.BaseClasses.UiElement;

namespace CommonNetLib.DashboardFramework.Wizards.BaseClasses.SideBar
{
    public class WizardSideBarViewModel : UiElementViewModel
    {
        public WizardSideBarViewModel() : base("WizardSideBarViewModel")
        { }
    }
}
