/*
 * Wraps one SensorMappingType value and its string id as a mapping definition entry, which the
 * constructor marks as available.
 */
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.BaseClasses;

namespace CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Classes
{
    public class SensorMappingDefinitionItem : MappingDefinitionItem 
    {
        public SensorMappingDefinitionItem(SensorMappingType type, string uniqueId)
        {
            Type = type;
            UniqueId = uniqueId;
            Available = true;
        }
    }
}
