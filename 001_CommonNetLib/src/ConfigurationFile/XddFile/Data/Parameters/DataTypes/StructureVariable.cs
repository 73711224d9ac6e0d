using System;
using System.Collections.Generic;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.DataTypes;

namespace CommonNetLib.ConfigurationFile.XddFile.Data.Parameters.DataTypes
{
    /// <summary>
    /// Represents a variable inside a structure.
    /// </summary>
    [Serializable]
    public class StructureVariable : IStructureVariable
    {
        #region Constructors

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="uniqueId">Unique string identifier to reference this structure variable in external elements.</param>
        /// <param name="name">Name given to this item.</param>
        /// <param name="dataType">Data type of this structure variable.</param>
        /// <param name="labels">Labels corresponding to the structure variable.</param>
        public StructureVariable(string uniqueId, string name, IDataType dataType, List<ILabel> labels)
        {
            // This constructor sets only DataType, so DataTypeReference stays null. Readers must
            // check which of the two is set.
            UniqueId = uniqueId;
            Name = name;
            DataType = dataType;
            _labels = labels;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="uniqueId">Unique string identifier to reference this structure variable in external elements.</param>
        /// <param name="name">Name given to this item.</param>
        /// <param name="dataTypeReference">Reference to a data type of this structure variable.</param>
        /// <param name="labels">Labels corresponding to the structure variable.</param>
        public StructureVariable(string uniqueId, string name, IDataElementReference dataTypeReference, List<ILabel> labels)
        {
            // This constructor sets only DataTypeReference, so DataType stays null. The referenced
            // type must be resolved elsewhere.
            UniqueId = uniqueId;
            Name = name;
            DataTypeReference = dataTypeReference;
            _labels = labels;
        }

        #endregion

        #region Private fields

        /// <summary>
        /// This field is not readonly because Labels replaces a null value on first read. Two
        /// threads reading it at once may each create their own empty list.
        /// </summary>
        private List<ILabel> _labels;

        #endregion

        #region Implementation of IStructureVariable

        /// <summary>
        /// Unique string identifier to reference this structure variable in external elements.
        /// </summary>
        public string UniqueId { get; }

        /// <summary>
        /// Name given to this item.
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// Data type of this structure variable.
        /// </summary>
        public IDataType DataType { get; }

        /// <summary>
        /// Reference to a data type of this structure variable.
        /// </summary>
        public IDataElementReference DataTypeReference { get; }

        /// <summary>
        /// Labels corresponding to the structure variable.
        /// </summary>
        public List<ILabel> Labels => _labels ?? (_labels = new List<ILabel>());
        #endregion
    }
}
