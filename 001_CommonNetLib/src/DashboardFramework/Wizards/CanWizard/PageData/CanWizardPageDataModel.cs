/*
 * Page data model for the CAN wizard that owns a single CanWizardPageGroupViewModel, created and
 * registered in the constructor. InitCanConfiguration forwards the shared CanConfiguration to
 * every registered page group that is a CanWizardPageGroupViewModel.
 */
using CommonNetLib.DashboardFramework.Wizards.CanWizard.Configuration;
using CommonNetLib.DashboardFramework.Wizards.CanWizard.PageGroups;
using CommonNetLib.DashboardFramework.Wizards.BaseClasses.PageData;
using CommonNetLib.DashboardFramework.Wizards.BaseClasses.PageGroups;

namespace CommonNetLib.DashboardFramework.Wizards.CanWizard.PageData
{
    /// <summary>
    ///  PageDataModel for the CanWizard
    /// </summary>
    public class CanWizardPageDataModel : WizardPageDataModel
    {
        #region  ===== Explicit Local Data

        private CanWizardPageGroupViewModel _pageGroupViewModel;

        #endregion

        #region  ===== Interface
        
        public CanWizardPageDataModel()
        {
            CreatePageGroups();
        }

        private void CreatePageGroups()
        {
            _pageGroupViewModel = new CanWizardPageGroupViewModel();
            AddPageGroup(_pageGroupViewModel);
        }

        /// <summary>
        /// The constructor passes no configuration, so the pages receive one only through this
        /// call.
        /// </summary>
        public void InitCanConfiguration(CanConfiguration canConfiguration)
        {
            foreach (WizardPageGroupViewModel item in PageGroupItems)
            {
                // Page groups of any other type fail the cast and are skipped without error.
                CanWizardPageGroupViewModel pageGroupItem = item as CanWizardPageGroupViewModel;

                if (pageGroupItem != null)
                {
                    pageGroupItem.InitCanConfiguration(canConfiguration);
                }
            }
        }
        #endregion
    }
}
