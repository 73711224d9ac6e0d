/*
 * Builds the inputs/outputs navigation node of the startup wizard. The constructor sets its label
 * from the shared resource dictionary. Initialization in minimized mode adds four sub-page view
 * models (digital inputs, digital outputs, analog inputs, analog outputs) before base
 * initialization runs. Afterwards, a minimized initialization reports false whenever SubPageItems
 * is empty, even if base initialization succeeded.
 */
using CommonNetLib.Common;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.AnalogInputs;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.AnalogOutputs;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.DigitalInputs;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.DigitalOutputs;
using CommonNetLib.Themes;

namespace CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Navigation
{
    /// <summary>
    /// This class defines the view model for the inputs/outputs page.
    /// </summary>
    public class InputsOutputsNavigationViewModel : StartupWizardNavigationViewModel
    {
        /// <summary>
        /// Creates a new inputs/outputs page view model.
        /// </summary>
        public InputsOutputsNavigationViewModel()
        {
            InitLabel();
        }

        private void InitLabel()
        {
            // The explicit cast throws InvalidCastException if the resource entry under this key
            // is not a string.
            Label = (string) ResourceDictionaries.ResourceDictionary[ResourceKeys.LabelInputsOutputsKey];
        }

        /// <summary>
        /// Initializes the view model.
        /// </summary>
        public override bool Initialize(object source, UiElementInitializeMode mode)
        {
            // Sub pages are added only in minimized mode; other modes add none here.
            if (mode == UiElementInitializeMode.Minimized)
            {
                CreateSubPages();
            }

            // SubPageItems is read only after base initialization, so the check below sees the
            // state that base initialization leaves.
            bool returnValue = base.Initialize(source, mode);

            // This override only ever lowers the result: true from base becomes false when
            // SubPageItems holds no items, and false from base stays false.
            if (mode == UiElementInitializeMode.Minimized && SubPageItems.Count == 0)
            {
                returnValue = false;
            }

            return returnValue;
        }

        /// <summary>
        /// Creates the sub pages.
        /// </summary>
        protected virtual void CreateSubPages()
        {
            // Pages are added in this order: digital inputs, digital outputs, analog inputs, then
            // analog outputs.
            AddSubPage(new DigitalInputsPageViewModel());
            AddSubPage(new DigitalOutputsPageViewModel());
            AddSubPage(new AnalogInputsPageViewModel());
            AddSubPage(new AnalogOutputsPageViewModel());
        }
    }
}
