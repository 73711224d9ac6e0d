using CommonNetLib.DashboardFramework.BaseClasses.UiElement;

namespace CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.AnalogOutputs.Classes
{
    /// <summary>
    /// This viewmodel represents a element of the analog outputs selection list (Outputs list)
    /// </summary>
    public class AnalogOutputViewModel : UiElementViewModel
    {
        /// <summary>
        /// Label holds the function text and is also the key the selection item uses to find this
        /// view model.
        /// </summary>
        public AnalogOutputViewModel(string functionality, bool isValid):base ("AnalogOutputViewModel")
        {
            Label = functionality;
            IsLabelValid = isValid;
        }
        public bool IsLabelValid { get; set; }
    }
}
