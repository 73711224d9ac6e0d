/*
 * Fills and maintains the receive PDO mapping tree. Restoring default COB-IDs or mappings is
 * delegated to the configuration with PdoType.Receive. Initialisation builds one row per receive
 * PDO, with its mapped objects as child rows.
 */
using System.Windows.Controls;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;
using static CommonNetLib.DashboardFramework.Wizards.CanWizard.Configuration.PdoConfiguration.PdoConfiguration;
using CommonNetLib.DashboardFramework.Wizards.CanWizard.Pages.Classes;
using CommonNetLib.DashboardFramework.Wizards.CanWizard.Pages.Mapping;

namespace CommonNetLib.DashboardFramework.Wizards.CanWizard.Pages.ReceivePdos.Mapping
{
    public class ReceivePdosParametersTreeViewModel : PdosParametersTreeViewModel
    {
        /// <summary>
        /// The sorting arguments are not used; the result is false when there is no configuration,
        /// and otherwise it is whatever the configuration returns.
        /// </summary>
        protected override bool OnRestoreDefaultCobIds(DataGridSortingEventArgs obj)
        {
            var result = false;
            if (PdoConfiguration != null)
            {
                result = PdoConfiguration.RestoreDefaultCobIds(PdoType.Receive);
            }

            return result;
        }

        protected override bool OnRestoreDefaultMappings()
        {
            var result = false;
            if (PdoConfiguration != null)
            {
                result = PdoConfiguration.RestoreDefaultMappings(PdoType.Receive);
            }

            return result;
        }

        public override void Initialize(UiElementInitializeMode mode)
        {
            // Only the Minimized mode does any work, and base initialisation also runs only in
            // that mode.
            if (mode == UiElementInitializeMode.Minimized)
            {
                base.Initialize(mode);

                foreach (var pdo in PdoConfiguration.PdoList)
                {
                    if (pdo is DashboardFramework.Wizards.CanWizard.Configuration.PdoConfiguration.Pdo.RxPdo)
                    {
                        var rowModel = new RxPdoParameterModel(pdo);
                        AddRow(rowModel,true);
                        // Each AddParameter call also refreshes the row's byte count, so after the
                        // loop the count reflects every mapped object of this PDO.
                        foreach (var mappedParameter in pdo.MappedObjects)
                        {
                            rowModel.AddParameter(mappedParameter);
                        }
                    }
                }

                RefreshRows();
            }
           
        }
    }
}
