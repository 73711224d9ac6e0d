/*
 * Base view model for one selectable digital output functionality, labelled with that
 * functionality.
 */
namespace CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.DigitalOutputs.Classes
{
	using System;
	using CommonNetLib.DashboardFramework.BaseClasses.UiElement;

	public class DigitalOutputViewModel : UiElementViewModel
	{
		public DigitalOutputViewModel(string functionality)
			: base("DigitalOutputViewModel")
		{
			Label = functionality;
		}

		public Func<string, bool> CheckValidity { get; set; }

		/// <summary>
		/// Without a CheckValidity callback the model is always invalid. Otherwise both checks must
		/// pass.
		/// </summary>
		protected override bool GetIsValid(bool validateDescendantsOnly = false)
		{
			bool newIsValid = false;

			if (CheckValidity != null)
			{
				newIsValid = CheckValidity(Label);
			}

			return base.GetIsValid(validateDescendantsOnly) & newIsValid;
		}
	}
}
