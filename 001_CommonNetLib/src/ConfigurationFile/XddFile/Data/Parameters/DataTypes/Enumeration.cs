using System;
using System.Collections.Generic;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.DataTypes;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;
using ParameterType = CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Classes.DataType;

namespace CommonNetLib.ConfigurationFile.XddFile.Data.Parameters.DataTypes
{
    /// <summary>
    /// Defines an enumeration to be used in the device description.
    /// </summary>
    [Serializable]
    public class Enumeration : DataType, IEnumeration
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="uniqueId">Unique string identifier to reference this enumeration in external elements.</param>
        /// <param name="name">Name given to this item.</param>
        /// <param name="dataType">Data type of the enumeration values.</param>
        /// <param name="enumEntries">Collection of enumeration items.</param>
        public Enumeration(string uniqueId, string name, IDataType dataType,
            List<IEnumerationEntry> enumEntries) : base(ParameterType.Enum)
        {
            // The base constructor fixes the parameter type to Enum, whatever data type is passed
            // here. The data type argument describes the entry values, not this object's kind.
            // Entries are kept by reference, and duplicate values or identifiers are not rejected.
            UniqueId = uniqueId;
            Name = name;
            DataType = dataType;
            Entries = enumEntries;
        }

        #region Implementation of IEnumeration

        /// <summary>
        /// Unique string identifier to reference this enumeration in external elements.
        /// </summary>
        public string UniqueId { get; }

        /// <summary>
        /// Name given to this item.
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// Data type of the enumeration values.
        /// </summary>
        public IDataType DataType { get; }

        /// <summary>
        /// Collection of enumeration items.
        /// </summary>
        public List<IEnumerationEntry> Entries { get; }
        #endregion
    }
}
