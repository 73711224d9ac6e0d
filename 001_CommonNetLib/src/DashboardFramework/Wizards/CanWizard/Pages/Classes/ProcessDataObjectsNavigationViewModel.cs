/*
 * Navigation entry of the CAN wizard that groups the process data object pages. The constructor
 * takes its label from the shared resource dictionary. It then creates the receive PDO page and
 * the transmit PDO page. Each is attached to this entry with InitParent and then registered as a
 * sub-page.
 */
using CommonNetLib.Common;
using CommonNetLib.DashboardFramework.Wizards.CanWizard.Pages.ReceivePdos;
using CommonNetLib.DashboardFramework.Wizards.CanWizard.Pages.TransmitPdos;

namespace CommonNetLib.DashboardFramework.Wizards.CanWizard.Pages.Classes
{
    /// <summary>
    /// Navigation Page for the Process-Data-Objects
    /// </summary>
    public class ProcessDataObjectsNavigationViewModel : CanWizardPageViewModel
    {
        #region  ===== Explicit Local Data

        ReceivePdosPageViewModel   _receivePdosPdosPageViewModel;
        TransmitPdosPageViewModel  _transmitPdosPageViewModel;

        #endregion

        #region  ===== life cycle management

        public ProcessDataObjectsNavigationViewModel()
        {
            InitLabel();
            CreateSubPages();
        }

        private void InitLabel()
        {
            Label = (string)ResourceDictionaries.ResourceDictionary[Themes.ResourceKeys.LabelProcessDataObjects];
        }

        private void CreateSubPages()
        {
            // Sub-pages are added in call order, receive before transmit.
            CreateReceivePdosPage();
            CreateTransmitPdosPage();
        }

        private void CreateReceivePdosPage()
        {
            _receivePdosPdosPageViewModel = new ReceivePdosPageViewModel();
            _receivePdosPdosPageViewModel.InitParent(this, false);

            AddSubPage(_receivePdosPdosPageViewModel);
        }

        private void CreateTransmitPdosPage()
        {
            _transmitPdosPageViewModel = new TransmitPdosPageViewModel();
            _transmitPdosPageViewModel.InitParent(this, false);

            AddSubPage(_transmitPdosPageViewModel);
        }
        
        #endregion
    }
}
