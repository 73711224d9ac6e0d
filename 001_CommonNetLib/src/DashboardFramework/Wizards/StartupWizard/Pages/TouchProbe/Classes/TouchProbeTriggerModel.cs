/*
 * Reading packs each edge parameter's value into one integer and returns the label of the item
 * with that value. Writing finds the item by label and writes each of its bits back to its edge.
 */
using System.Collections.Generic;
using System.Linq;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Classes;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Converters;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Interfaces;

namespace CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.TouchProbe.Classes
{
    /// <summary>
    /// The trigger combo's model: label, type and events come from the trigger variable, the value
    /// is the enumeration item whose value has bit n set when the edge variable at position n is 1.
    /// </summary>
    public class TouchProbeTriggerModel : ParameterModelConverter
    {
        private readonly EnumerationDefinition _definition;
        private readonly Dictionary<int, IParameterModel> _edges;

        public TouchProbeTriggerModel(IParameterModel trigger, EnumerationDefinition definition, Dictionary<int, IParameterModel> edges)
        {
            _definition = definition;
            _edges = edges;
            SourceParameterModel = trigger;
            foreach (IParameterModel edge in edges.Values)
            {
                // Any edge change is raised as a change of this model, so a bound combo refreshes
                // when a single bit moves.
                edge.Changed += (sender, args) => OnRaiseChangedEvent();
            }
        }

        public override bool GetEnumRange<T>(ref List<T> enumRange)
        {
            // The range is the item labels in definition order; it is only reported as valid when
            // T is string.
            enumRange = _definition.EnumerationDefinitionItems.Select(item => (T)(object)item.Label).ToList();
            return typeof(T) == typeof(string);
        }

        protected override bool ConvertSourceValue(ref string value, ref string unit, ValueFormat format)
        {
            int combined = 0;
            foreach (KeyValuePair<int, IParameterModel> edge in _edges)
            {
                long edgeValue = 0;
                string errorMessage = string.Empty;
                if (!edge.Value.GetValue(ref edgeValue, ref errorMessage))
                {
                    // One unreadable edge fails the whole conversion.
                    return false;
                }
                // Only exactly 1 sets the bit: edges at positions 0 and 1 reading 1 and 0 give
                // combined 1.
                combined |= (edgeValue == 1 ? 1 : 0) << edge.Key;
            }

            // A bit pattern no item lists leaves the value null and fails the conversion.
            EnumerationDefinitionItem item = _definition.EnumerationDefinitionItems.FirstOrDefault(i => i.Value == combined);
            value = item?.Label;
            return item != null;
        }

        public override bool SetValue(string value)
        {
            EnumerationDefinitionItem item = _definition.EnumerationDefinitionItems.FirstOrDefault(i => i.Label == value);
            bool success = item != null;
            foreach (KeyValuePair<int, IParameterModel> edge in _edges)
            {
                // For item value 2, the edge at position 0 gets 0 and the one at position 1 gets
                // 1. The && stops writing at the first failure, and an unknown label writes
                // nothing.
                success = success && edge.Value.SetValue((long)((item.Value >> edge.Key) & 1));
            }
            return success;
        }
    }
}
