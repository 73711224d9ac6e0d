/*
 * Wraps one selectable functionality label of a digital input as a view model with a header text
 * and a pluggable validity check. Its validity is the base validity combined with CheckValidity
 * applied to the label.
 */
using System;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.DigitalInputs.Definitions;

namespace CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.DigitalInputs.Classes
{
    public class DigitalInputViewModel : UiElementViewModel

    {
        #region Members

        private string _headerLabel = string.Empty;

        #endregion Members

        #region Construction
        
        public DigitalInputViewModel(string functionality, bool isValid)
            : base("DigitalInputViewModel")
        {
            this.Label = functionality;
            this.IsValid = isValid;
        }

        #endregion Construction

        #region Properties

        /// <summary>
        /// The owning selection item sets this to its sensor-state rule.
        /// </summary>
        public Func<string, bool> CheckValidity { get; set; }

        public string HeaderLabel
        {
            get { return _headerLabel; }
            set
            {
                _headerLabel = value;
                OnPropertyChanged("HeaderLabel");
            }
        }

        #endregion Properties

        #region Overrides

        /// <summary>
        /// Without a CheckValidity delegate the result is always false; the non-short-circuit &amp;
        /// still runs the base check either way.
        /// </summary>
        protected override bool GetIsValid(bool validateDescendantsOnly = false)
        {
            bool result = false; ;

            if (CheckValidity != null)
            {
                result = CheckValidity(Label);
            }

            return base.GetIsValid(validateDescendantsOnly) & result;
        }

        #endregion Overrides
    }
}
