/*
 * View model for one functionality choice of an analog input: its label is the functionality name,
 * and the header label is set from outside with change notification.
 */
using CommonNetLib.DashboardFramework.BaseClasses.UiElement;

namespace CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.AnalogInputs.Classes
{
    public class AnalogInputViewModel : UiElementViewModel
    {
        private string _headerLabel;

        public AnalogInputViewModel(string functionality) : base("AnalogInputViewModel")
        {
            Label = functionality;
        }

        public string HeaderLabel
        {
            get { return _headerLabel; }
            set
            {
                // The change is raised on every set, even when the value is the same.
                _headerLabel = value;
                OnPropertyChanged("HeaderLabel");
            }
        }
    }
}
