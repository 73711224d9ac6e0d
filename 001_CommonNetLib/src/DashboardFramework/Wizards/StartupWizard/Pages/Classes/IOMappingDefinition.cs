/*
 * Extends the mapping definition with a lookup that turns an enum type into the numeric value
 * stored on its IO functionality entry.
 */
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.BaseClasses;
using System;

namespace CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Classes
{
   public class IOMappingDefinition : MappingDefinition
   {
      /// <summary>
      /// Scans Definition in order and returns FunctionalityValue from the first available
      /// IOFunctionalityMappingDefinitionItem whose Type equals the given enum. It returns -1 when
      /// Definition is null or nothing matches, and skips entries of other item classes even when
      /// their Type matches.
      /// </summary>
      public long GetTypeValue(Enum type)
      {
         long functionalityValue = -1;
         if (Definition != null)
         {
            foreach (MappingDefinitionItem definitionItem in Definition)
            {
               IOFunctionalityMappingDefinitionItem functionalityDefinitionItem
                  = definitionItem as IOFunctionalityMappingDefinitionItem;
               if ((functionalityDefinitionItem != null) && Object.Equals(definitionItem.Type, type) && definitionItem.Available)
               {
                  functionalityValue = functionalityDefinitionItem.FunctionalityValue;
                  break;
               }
            }
         }
         return functionalityValue;
      }
   }
}
