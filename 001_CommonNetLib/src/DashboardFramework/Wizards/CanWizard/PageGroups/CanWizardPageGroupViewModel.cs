/*
 * Page group of the CAN wizard that builds its pages in the constructor: the SDO page, a
 * non-selectable PDO navigation page, then the error-protocol page. Each page is attached to this
 * group with InitParent before AddPage registers it. InitCanConfiguration passes the shared
 * CanConfiguration to every page in PageItems that derives from CanWizardPageViewModel and skips
 * any other page kind.
 */
using CommonNetLib.DashboardFramework.Wizards.CanWizard.Configuration;
using CommonNetLib.DashboardFramework.Wizards.CanWizard.Pages;
using CommonNetLib.DashboardFramework.Wizards.CanWizard.Pages.Classes;
using CommonNetLib.DashboardFramework.Wizards.CanWizard.Pages.ErrorProtocol;
using CommonNetLib.DashboardFramework.Wizards.CanWizard.Pages.ServiceDataObjects;
using CommonNetLib.DashboardFramework.Wizards.BaseClasses.PageGroups;
using CommonNetLib.DashboardFramework.Wizards.BaseClasses.Pages;

namespace CommonNetLib.DashboardFramework.Wizards.CanWizard.PageGroups
{
    /// <summary>
    /// PageGroup, managing the pages and the pagegroup Navigation Items for the CanWizard
    /// </summary>
    public class CanWizardPageGroupViewModel : WizardPageGroupViewModel
    {
        #region  ===== Explicit Local Data

        /// <summary>
        /// References to the created pages; InitCanConfiguration works from PageItems, not from
        /// these fields.
        /// </summary>
        private ServiceDataObjectsPageViewModel           _serviceDataObjectsPageViewModel;
        private ProcessDataObjectsNavigationViewModel   _processDataObjectsNavigationViewModel;
        private ErrorProtocolPageViewModel              _errorProtocolPageViewModel;
        #endregion

        #region  ===== life cycle management

        public CanWizardPageGroupViewModel()
        {
            CreatePageGroups();
        }

        #endregion

        #region  ===== Interface

        public void InitCanConfiguration(CanConfiguration canConfiguration)
        {
            foreach (WizardPageViewModel item in PageItems)
            {
                CanWizardPageViewModel pageItem = item as CanWizardPageViewModel;

                if (pageItem != null)
                {
                    pageItem.InitCanConfiguration(canConfiguration);
                }
            }
        }

        #endregion

        #region  ===== internal Methods

        private void CreatePageGroups()
        {
            // The call order here is the order in which the pages are added to the group.
            CreateServiceDataObjectsPage();
            CreateProcessDataObjectsPageGroup();
            CreateErrorProtocolPage();
        }

        protected void CreateServiceDataObjectsPage()
        {
            _serviceDataObjectsPageViewModel = new ServiceDataObjectsPageViewModel();
            _serviceDataObjectsPageViewModel.InitParent(this, false);

            AddPage(_serviceDataObjectsPageViewModel);
        }

        protected void CreateProcessDataObjectsPageGroup()
        {
            _processDataObjectsNavigationViewModel = new ProcessDataObjectsNavigationViewModel();
            _processDataObjectsNavigationViewModel.InitParent(this, false);
            // Marked not selectable. Its own constructor adds the receive and transmit PDO pages
            // to it as sub-pages.
            _processDataObjectsNavigationViewModel.IsSelectable = false;

            AddPage(_processDataObjectsNavigationViewModel);
        }

        protected void CreateErrorProtocolPage()
        {
            _errorProtocolPageViewModel = new ErrorProtocolPageViewModel();
            _errorProtocolPageViewModel.InitParent(this, false);

            AddPage(_errorProtocolPageViewModel);
        }


        #endregion
    }
}
