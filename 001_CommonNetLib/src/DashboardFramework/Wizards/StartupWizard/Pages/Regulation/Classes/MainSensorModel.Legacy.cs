/*
 * A sensor model for the main sensor, built from a ConnectorsCollection and a
 * sensors-configuration entry. Both are handed to the SensorModel base constructor unchanged, and
 * nothing else is added.
 */
using CommonNetLib.Connectors.Interfaces.Legacy;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.ParameterDictionary;

namespace CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Regulation.Classes
{
    public class MainSensorModel : SensorModel
    {
        public MainSensorModel(ConnectorsCollection connectorsCollection, ParameterEntryProxy sensorsConfigurationParameter)
            : base(connectorsCollection, sensorsConfigurationParameter)
        {
        }
    }
}
