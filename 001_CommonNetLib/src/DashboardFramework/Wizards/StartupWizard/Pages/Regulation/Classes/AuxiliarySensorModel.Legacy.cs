/*
 * A sensor model for the regulation page built from a ConnectorsCollection and a
 * sensors-configuration entry. It passes both unchanged to the SensorModel base constructor and
 * adds nothing of its own.
 */
using CommonNetLib.Connectors.Interfaces.Legacy;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.ParameterDictionary;

namespace CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Regulation.Classes
{
    public class AuxiliarySensorModel : SensorModel
    {
        public AuxiliarySensorModel(ConnectorsCollection connectorsCollection, ParameterEntryProxy sensorsConfigurationParameter)
            : base(connectorsCollection, sensorsConfigurationParameter)
        {
        }
    }
}
