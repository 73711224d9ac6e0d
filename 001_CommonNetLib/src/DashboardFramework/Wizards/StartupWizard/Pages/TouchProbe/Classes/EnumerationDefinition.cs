using System.Collections.Generic;
using System.Linq;
using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.Classes;

namespace CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.TouchProbe.Classes
{
    /// <summary>
    /// An enumeration shown in one combo whose value is spread over several parameters: each proxy
    /// item holds one bit of the value at its position.
    /// </summary>
    public class EnumerationDefinition
    {
        public List<EnumerationDefinitionItem> EnumerationDefinitionItems { get; } = new List<EnumerationDefinitionItem>();

        public List<ProxyDefinitionItem> ProxyDefinitionItems { get; } = new List<ProxyDefinitionItem>();

        public string GetBothEdgesString()
        {
            return EnumerationDefinitionItems.FirstOrDefault(item => item.Type == TouchProbeTriggerType.BothEdges)?.Label ?? string.Empty;
        }
    }

    public class EnumerationDefinitionItem
    {
        public EnumerationDefinitionItem(TouchProbeTriggerType type, int value, string label)
        {
            Type = type;
            Value = value;
            Label = label;
        }

        public TouchProbeTriggerType Type { get; }
        public int Value { get; }
        public string Label { get; }
    }

    public class ProxyDefinitionItem
    {
        public ProxyDefinitionItem(TouchProbeFunctionalityType type, int position)
        {
            Type = type;
            Position = position;
        }

        /// <summary>
        /// The struct variable, found through the mapping definition.
        /// </summary>
        public TouchProbeFunctionalityType Type { get; }

        /// <summary>
        /// The bit of the enumeration value this variable holds.
        /// </summary>
        public int Position { get; }
    }
}
