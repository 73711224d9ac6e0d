/*
 * Builds the list of mappable parameters offered on the receive PDO page, keeping only the
 * RxPdoMappableParameter entries from the configuration.
 */
using System.Collections.Generic;
using CommonNetLib.DashboardFramework.Wizards.CanWizard.Configuration.PdoConfiguration.MappableParameter;
using CommonNetLib.DashboardFramework.Wizards.CanWizard.Pages.MappableParameters;

namespace CommonNetLib.DashboardFramework.Wizards.CanWizard.Pages.ReceivePdos.MappableParameters
{
    public class ReceivePdosParameterListViewModel : PdosParameterListViewModel
    {
        protected override bool InitializeObjectList()
        {
            var retVal = false;
            var list = new List<PdoMappableParameterViewModel>();
            foreach (var obj in PdoConfiguration.MappableParameters)
            {
                if (obj is RxPdoMappableParameter)
                {
                    list.Add(new PdoMappableParameterViewModel(obj, CanAssignParameter));
                    retVal = true;
                }
            }

            // ListOfObjects is replaced even when nothing matched, which leaves an empty list; the
            // return value is true only if at least one receive parameter was found.
            ListOfObjects = list;
            return retVal;
        }
    }
}
