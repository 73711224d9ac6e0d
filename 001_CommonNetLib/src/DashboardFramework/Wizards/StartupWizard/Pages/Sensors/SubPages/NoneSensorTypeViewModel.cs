using System.Windows.Controls;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Sensors.BaseClasses;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Sensors.Definitions;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.ParameterDictionary;

namespace CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Sensors.SubPages
{
    /// <summary>
    /// Contains all elements, which are unique for the sensor type none.
    /// </summary>
    /// <remarks>
    /// All common elements for all sensor types are contained in <code>SensorViewModelBase</code>.
    /// </remarks>
    public class NoneSensorTypeViewModel : SensorViewModelBase
    {
        /// <summary>
        /// Adds nothing; it only passes the None functionality to the base class.
        /// </summary>
        public NoneSensorTypeViewModel() : base(SensorPredefinedFunctionality.None)
        {
        }
    }
}
