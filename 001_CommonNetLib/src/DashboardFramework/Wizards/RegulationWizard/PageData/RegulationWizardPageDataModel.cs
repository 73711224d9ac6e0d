/*
 * Builds the data model of the regulation wizard. It creates one regulation page group under
 * Parent, supplies device infos for the model's axis, and passes a connection manager on to its
 * regulation page groups. The manager reaches only the groups already added, so CreatePageGroups
 * has to run before InitConnectionManager.
 */
using CommonNetLib.DashboardFramework.BaseClasses.UiElement;
using CommonNetLib.DashboardFramework.Wizards.BaseClasses.Interfaces;
using CommonNetLib.DashboardFramework.Wizards.BaseClasses.PageData;
using CommonNetLib.DashboardFramework.Wizards.RegulationWizard.PageData.Infos;
using CommonNetLib.DashboardFramework.Wizards.RegulationWizard.PageGroups;
using CommonNetLib.ManagedProxy.ParameterViewConnectionManager;

namespace CommonNetLib.DashboardFramework.Wizards.RegulationWizard.PageData
{
	public class RegulationWizardPageDataModel : WizardPageDataModel
    {
        public UiElementViewModel Parent { get => _parent; set => _parent = value; }

		private UiElementViewModel _parent;

		/// <summary>
		/// Parent must be set first: the group hangs under it, so that the pages find the wizard
		/// through their parents.
		/// </summary>
		public void CreatePageGroups()
		{
			var pageGroup = new RegulationWizardPageGroupViewModel();
			pageGroup.InitParent(Parent);
			AddPageGroup(pageGroup);
		}

		protected override IWizardDeviceInfos CreateWizardDeviceInfos()
		{
			// Axis comes from the base model; the infos wrap that axis and add nothing to it.
			return new RegulationWizardDeviceInfos(Axis);
		}

		public void InitConnectionManager(ParameterViewConnectionManagerProxy connectionManager)
		{
			foreach (var item in PageGroupItems)
			{
				// Page groups of any other type in PageGroupItems are skipped and never receive
				// the connection manager.
				if (item is RegulationWizardPageGroupViewModel regulationWizardPageGroupViewModel)
				{
					regulationWizardPageGroupViewModel.InitConnectionManager(connectionManager);
				}
			}
		}
	}
}
