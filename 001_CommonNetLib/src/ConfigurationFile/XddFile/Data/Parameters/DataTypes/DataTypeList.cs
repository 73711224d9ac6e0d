using System;
using System.Collections.Generic;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.DataTypes;

namespace CommonNetLib.ConfigurationFile.XddFile.Data.Parameters.DataTypes
{
    /// <summary>
    /// Container for the data types list contained in the device description.
    /// </summary>
    [Serializable]
    public class DataTypeList : IDataTypeList
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="enums">List of enumerations.</param>
        /// <param name="structs">List of structures.</param>
        public DataTypeList(List<IEnumeration> enums, List<IStructure> structs)
        {
            // Enumerations and structures are kept in separate lists by reference. Either list may
            // be null or empty, and duplicate identifiers are not detected.
            Enums = enums;
            Structs = structs;
        }

        #region Implementation of IDataTypeList

        /// <summary>
        /// List of enumerations.
        /// </summary>
        public List<IEnumeration> Enums { get; }

        /// <summary>
        /// List of structures
        /// </summary>
        public List<IStructure> Structs { get; }

        #endregion
    }
}
