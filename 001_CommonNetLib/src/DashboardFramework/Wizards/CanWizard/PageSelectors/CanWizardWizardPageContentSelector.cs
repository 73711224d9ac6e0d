/*
 * Chooses the data template for a CAN wizard page by the runtime type of its view model: SDO,
 * receive PDO, transmit PDO or error protocol. The four template properties are set from outside,
 * and an unset one yields null for its page.
 */
using CommonNetLib.DashboardFramework.Wizards.CanWizard.Pages.ErrorProtocol;
using CommonNetLib.DashboardFramework.Wizards.CanWizard.Pages.ReceivePdos;
using CommonNetLib.DashboardFramework.Wizards.CanWizard.Pages.ServiceDataObjects;
using CommonNetLib.DashboardFramework.Wizards.CanWizard.Pages.TransmitPdos;
using System.Windows;
using System.Windows.Controls;
using CommonNetLib.DashboardFramework.Wizards.BaseClasses.PageSelectors;

namespace CommonNetLib.DashboardFramework.Wizards.CanWizard.PageSelectors
{
    /// <summary>
    /// Pagecontent Selector for the CanWizard
    /// </summary>
    public class CanWizardWizardPageContentSelector : WizardPageSelector
    {
        #region  ===== interface

        public DataTemplate ServiceDataObjectsTemplate      { get; set; }
        public DataTemplate ReceivePdosTemplate         { get; set; }
        public DataTemplate TransmitPdosTemplate        { get; set; }
        public DataTemplate ErrorProtocolTemplate       { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            DataTemplate retVal;

            if (item is ServiceDataObjectsPageViewModel)
            {
                retVal = ServiceDataObjectsTemplate;
            }
            else if(item is ReceivePdosPageViewModel)
            {
                retVal = ReceivePdosTemplate;
            }
            else if (item is TransmitPdosPageViewModel)
            {
                retVal = TransmitPdosTemplate;
            }
            else if(item is ErrorProtocolPageViewModel)
            {
                retVal = ErrorProtocolTemplate;
            }
            else
            {
                // Any other item gets no template from this selector, including the PDO navigation
                // page view model and a null item.
                retVal = null;
            }

            return retVal;
        }
        #endregion

    }
}
