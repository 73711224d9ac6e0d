/*
 * Fills the transmit-PDO page's list of mappable parameters with only the TxPdoMappableParameter
 * entries from the PDO configuration.
 */
namespace CommonNetLib.DashboardFramework.Wizards.CanWizard.Pages.TransmitPdos.MappableParameters
{
    using CommonNetLib.DashboardFramework.Wizards.CanWizard.Configuration.PdoConfiguration.MappableParameter;
    using CommonNetLib.DashboardFramework.Wizards.CanWizard.Pages.MappableParameters;
    using System.Collections.Generic;

    public class TransmitPdosParameterListViewModel : PdosParameterListViewModel
    {
        #region Protected Methods

        /// <summary>
        /// Always replaces ListOfObjects, even with an empty list, and returns true only if at
        /// least one transmit parameter was found. Each entry receives the current
        /// CanAssignParameter value.
        /// </summary>
        protected override bool InitializeObjectList()
        {
            bool rc = false;
            var OList = new List<PdoMappableParameterViewModel>();
            
            foreach (PdoMappableParameter parameter in this.PdoConfiguration.MappableParameters)
            {
                if (parameter is TxPdoMappableParameter)
                {
                    OList.Add(new PdoMappableParameterViewModel(parameter, this.CanAssignParameter));
                    rc = true;
                }
            }

            this.ListOfObjects = OList;
            return rc;
        }

        #endregion
    }
}
