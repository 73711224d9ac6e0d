/*
 * Wraps an IOFunctionalityType value, its string id and a numeric functionality value as an
 * available mapping entry. IOMappingDefinition.GetTypeValue reads that number back by type.
 */
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.BaseClasses;

namespace CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Classes
{
    public class IOFunctionalityMappingDefinitionItem : MappingDefinitionItem 
    {
        public IOFunctionalityMappingDefinitionItem(IOFunctionalityType type, string uniqueId, long value)
        {
            Type = type;
            UniqueId = uniqueId;
            FunctionalityValue = value;
            Available = true;
        }

        public long FunctionalityValue { get; set; }
    }
}
