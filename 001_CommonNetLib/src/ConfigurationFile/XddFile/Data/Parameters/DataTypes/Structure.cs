using System;
using System.Collections.Generic;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.DataTypes;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;
using ParameterType = CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Classes.DataType;

namespace CommonNetLib.ConfigurationFile.XddFile.Data.Parameters.DataTypes
{
    /// <summary>
    /// Defines a structure to be used in the device description. 
    /// </summary>
    [Serializable]
    public class Structure : DataType, IStructure
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="uniqueId">Unique string identifier to reference this parameter structure in external elements.</param>
        /// <param name="name">Name given to this item.</param>
        /// <param name="variables">Collection of structure variables.</param>
        public Structure(string uniqueId, string name, List<IStructureVariable> variables) : base(ParameterType.Struct)
        {
            // The base constructor fixes the parameter type to Struct. The variables list is kept
            // by reference and may be null or empty. Its order is preserved exactly as the caller
            // built it.
            UniqueId = uniqueId;
            Name = name;
            Variables = variables;
        }

        #region Implementation of IStructure

        /// <summary>
        /// Unique string identifier to reference this parameter structure in external elements.
        /// </summary>
        public string UniqueId { get; }

        /// <summary>
        /// Name given to this item.
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// Collection of structure variables.
        /// </summary>
        public List<IStructureVariable> Variables { get; }
        #endregion
    }
}
