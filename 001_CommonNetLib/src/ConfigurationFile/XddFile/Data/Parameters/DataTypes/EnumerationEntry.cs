using System;
using System.Collections.Generic;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.DataTypes;

namespace CommonNetLib.ConfigurationFile.XddFile.Data.Parameters.DataTypes
{
    /// <summary>
    /// Represents an enumeration entry.
    /// </summary>
    [Serializable]
    public class EnumerationEntry : IEnumerationEntry, IDataElement
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="uniqueId">Unique string identifier to reference this enumeration entry in external elements.</param>
        /// <param name="name">Name given to this item.</param>
        /// <param name="value">Value of the enumeration item.</param>
        /// <param name="labels">Labels corresponding to the enumeration entry.</param>
        public EnumerationEntry(string uniqueId, string name, IValue value, List<ILabel> labels)
        {
            // The entry value is stored unchecked against the enumeration's data type, so a
            // mismatched value is only caught, if at all, by whoever reads it. The labels list is
            // shared with the caller.
            UniqueId = uniqueId;
            Name = name;
            Value = value;
            Labels = labels;
        }

        #region Implementation of IEnumerationEntry

        /// <summary>
        /// Unique string identifier to reference this enumeration entry in external elements.
        /// </summary>
        public string UniqueId { get; }

        /// <summary>
        /// Name given to this item.
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// Value of the enumeration item.
        /// </summary>
        public IValue Value { get; }

        /// <summary>
        /// Labels corresponding to the enumeration entry.
        /// </summary>
        public List<ILabel> Labels { get; }
        #endregion

        /// <summary>
        /// A shallow copy; the parsed parts are not changed after parsing.
        /// </summary>
        public IDataElement Clone()
        {
            return (IDataElement)MemberwiseClone();
        }
    }
}
