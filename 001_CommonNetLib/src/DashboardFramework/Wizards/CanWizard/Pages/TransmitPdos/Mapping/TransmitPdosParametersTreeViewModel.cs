/*
 * Tree view model for the transmit-PDO page. It fills the tree with one TxPdoParameterModel row
 * per transmit PDO, each holding that PDO's mapped objects as child parameters. It routes the
 * restore-default commands to the PDO configuration with the Transmit PDO type.
 */
namespace CommonNetLib.DashboardFramework.Wizards.CanWizard.Pages.TransmitPdos.Mapping
{
    using CommonNetLib.DashboardFramework.BaseClasses.UiElement.Definitions;
    using CommonNetLib.DashboardFramework.Wizards.CanWizard.Configuration.PdoConfiguration.Pdo;
    using CommonNetLib.DashboardFramework.Wizards.CanWizard.Pages.Mapping;
    using System.Windows;
    using System.Windows.Controls;

    public class TransmitPdosParametersTreeViewModel : PdosParametersTreeViewModel
    {
        #region Protected Methods

        /// <summary>
        /// The sorting argument is not used; without a configuration nothing is restored and false
        /// is returned.
        /// </summary>
        protected override bool OnRestoreDefaultCobIds(DataGridSortingEventArgs obj)
        {
            bool rc = false;
        
            if (PdoConfiguration != null)
            {
                rc = PdoConfiguration.RestoreDefaultCobIds(CommonNetLib.DashboardFramework.Wizards.CanWizard.Configuration.PdoConfiguration.PdoConfiguration.PdoType.Transmit);
            }

            return (rc);
        }

        /// <summary>
        /// Returns false without a configuration; otherwise it returns the configuration's own
        /// result for the Transmit type.
        /// </summary>
        protected override bool OnRestoreDefaultMappings()
        {
            bool rc = false;
        
            if (PdoConfiguration != null)
            {
                rc = PdoConfiguration.RestoreDefaultMappings(CommonNetLib.DashboardFramework.Wizards.CanWizard.Configuration.PdoConfiguration.PdoConfiguration.PdoType.Transmit);
            }

            return (rc);
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Rows are built only in Minimized mode, after the base initialization. PDOs that are not
        /// TxPdo are skipped, and RefreshRows runs once after all rows and their children are
        /// added.
        /// </summary>
        public override void Initialize(UiElementInitializeMode mode)
        {
            if (mode == UiElementInitializeMode.Minimized)
            {
                base.Initialize(mode);

                foreach (Pdo pdoConfig in this.PdoConfiguration.PdoList)
                {
                    if (pdoConfig is TxPdo)
                    {
                        TxPdoParameterModel txPdo = new TxPdoParameterModel(pdoConfig);
                        // The row is added before its parameters, which are attached to the row
                        // model itself in MappedObjects order.
                        this.AddRow(txPdo, true);
            
                        foreach (CommonNetLib.DashboardFramework.Wizards.CanWizard.Configuration.PdoConfiguration.MappableParameter.PdoMappableParameter parameter in pdoConfig.MappedObjects)
                        {
                            txPdo.AddParameter(parameter);
                        }
                    }
                }

                this.RefreshRows();    
            }
          }

        #endregion
    }
}
