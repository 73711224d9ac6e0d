using CommonNetLib.DashboardFramework.Wizards.BaseClasses.PageGroups;
using CommonNetLib.DashboardFramework.Wizards.RegulationWizard.Pages;
using CommonNetLib.DashboardFramework.Wizards.RegulationWizard.Pages.BackEmf;
using CommonNetLib.DashboardFramework.Wizards.RegulationWizard.Pages.Current;
using CommonNetLib.DashboardFramework.Wizards.RegulationWizard.Pages.Velocity;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager;

namespace CommonNetLib.DashboardFramework.Wizards.RegulationWizard.PageGroups
{
	/// <summary>
	/// Page group for the regulation wizard that hands the connection manager to its pages and
	/// hides them together.
	/// </summary>
	public class RegulationWizardPageGroupViewModel : WizardPageGroupViewModel
	{
		public RegulationWizardPageGroupViewModel() : base("RegulationWizardPageGroupViewModel")
		{
			CreatePages();
		}

		public RegulationWizardPageGroupViewModel(string uniqueId) : base(uniqueId)
		{
		}

		/// <summary>
		/// Page order follows the calls below: current, velocity, then back-EMF.
		/// </summary>
		private void CreatePages()
		{
			AddRegulationPage(new CurrentPageViewModel(true));
			AddRegulationPage(new VelocityPageViewModel());
			AddRegulationPage(new BackEmfPageViewModel());
		}

		private void AddRegulationPage(RegulationWizardPageViewModel page)
		{
			page.InitParent(this, false);
			AddPage(page);
		}

        /// <summary>
        /// Method for initializing all pages within the pagegroup. 
        /// Because pagegroups and pages are not uielements, Initialize(object source, UiElementInitializeMode mode) is not called. 
        /// Instead, this method can be used to pass information to the child wizardpages.
        /// <param name="connectionManager">Proxy for parameter view connection manager which can be used to connect to the device in the wizard pages.</param>
        /// </summary>
		public void InitConnectionManager(ParameterViewConnectionManagerProxy connectionManager)
		{
			// Pages that are not RegulationWizardPageViewModel are skipped and get no connection
			// manager.
			foreach (var item in PageItems)
			{
				if(item is RegulationWizardPageViewModel regulationWizardPageViewModel)
				{
					regulationWizardPageViewModel.InitConnectionManager(connectionManager);
                }
            }
        }

		public override bool Hide()
		{
			// Each page is hidden before the group itself, so pages such as the test signal page
			// detach their events.
			foreach (var item in PageItems)
			{
				item.Hide();
			}
			return base.Hide();
		}
	}
}
