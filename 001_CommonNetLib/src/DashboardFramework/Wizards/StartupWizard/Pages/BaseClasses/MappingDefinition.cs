/*
 * Tables of definition items, each pairing an enum value with a unique id and an availability
 * flag, searched by enum value. The item list is created on first access, so Definition is never
 * null. Lookups return the first matching item that is available. ConnectorMappingDefinition adds
 * a lookup that returns an index stored on connector items.
 */
using System;
using System.Collections.Generic;

namespace CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages.BaseClasses
{
    public class ConnectorMappingDefinition : MappingDefinition
    {
        /// <summary>
        /// Returns the Index of the first available ConnectorMappingDefinitionItem whose Type
        /// equals the given enum, or -1 if none matches. Items of other classes are skipped even
        /// when their Type matches.
        /// </summary>
        public int GetTypeIndex(Enum type)
        {
            int typeIndex = -1;
            if (Definition != null)
            {
                foreach (var typeDefinition in Definition)
                {
                    ConnectorMappingDefinitionItem item = typeDefinition as ConnectorMappingDefinitionItem;
                    // object.Equals on boxed enums requires the same enum type and value, so two
                    // enum types sharing a number do not match.
                    if (item != null && object.Equals(typeDefinition.Type, type) && typeDefinition.Available)
                    {
                        typeIndex = item.Index;
                        break;
                    }
                }
            }
            return typeIndex;
        }
    }

    public class ConnectorMappingDefinitionItem : MappingDefinitionItem
    {
        private readonly int _index;

        public ConnectorMappingDefinitionItem(ConnectorType type, string uniqueId, int index)
        {
            Type = type;
            UniqueId = uniqueId;
            Available = true;
            _index = index;
        }

        public int Index
        {
            get { return  _index; }
        }
    }

    public class MappingDefinition
    {
        private List<MappingDefinitionItem> _mappingDefinition;

        public List<MappingDefinitionItem> Definition
        {
            get { return _mappingDefinition ?? (_mappingDefinition = new List<MappingDefinitionItem>()); }
        }

        /// <summary>
        /// Appends without checking for duplicates, so when two items share a Type, the lookups
        /// find the one added first.
        /// </summary>
        public void AddItem(MappingDefinitionItem type)
        {
            if (Definition != null)
            {
                Definition.Add(type);
            }
        }

        /// <summary>
        /// Returns string.Empty when no available item matches, which is the same result as an item
        /// whose UniqueId is empty.
        /// </summary>
        public string GetTypeUniqueId(Enum type)
        {
            string uniqueId = string.Empty;
            if (Definition != null)
            {
                foreach (var typeDefinition in Definition)
                {
                    if (object.Equals(typeDefinition.Type, type) && typeDefinition.Available)
                    {
                        uniqueId = typeDefinition.UniqueId;
                        break;
                    }
                }
            }
            return uniqueId;
        }

        public string GetTypeUniqueId(Type classType, Enum type)
        {
            string uniqueId = string.Empty;
            if (Definition != null)
            {
                foreach (var typeDefinition in Definition)
                {
                    // The runtime type must equal classType exactly; subclasses of classType do
                    // not match.
                    if (typeDefinition.GetType() == classType && object.Equals(typeDefinition.Type, type) && typeDefinition.Available)
                    {
                        uniqueId = typeDefinition.UniqueId;
                        break;
                    }
                }
            }
            return uniqueId;
        }

        public void Clear()
        {
            Definition.Clear();
        }
    }

    public class MappingDefinitionItem
    {
        public string UniqueId { get; set; }
        public bool Available { get; set; }
        public Enum Type { get; set; }
    }
}
