/*
 * An entry that groups sub-entries under one unique id and index. The id, index and labels are
 * fixed at construction, but the sub-entry list starts empty and grows through AddParameter.
 * ParameterDictionary lists each such entry just before its sub-entries, and rebuilds the entry
 * through AddParameter when it clones.
 */
using System;
using System.Collections.Generic;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.Constraints;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.DataTypes;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.UserMessages;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;

namespace CommonNetLib.ConfigurationFile.XddFile.Data.Parameters
{
    public class StructuredParameterEntry : IStructuredParameterEntry
    {
        #region Properties
        /// <summary>
        /// Starts as an empty list, so AddParameter never meets null. The getter hands out the live
        /// list, so callers can also change it directly.
        /// </summary>
        public List<IParameterEntryBase> Parameters { get; } = new List<IParameterEntryBase>();
        public String UniqueId { get; }
        public UInt16 Index { get; }
        public List<ILabel> Labels { get; }
        #endregion

        #region Life-cycle
        public StructuredParameterEntry(String uniqueId, UInt16 index, List<ILabel> labels)
        {
            UniqueId = uniqueId;
            Index = index;
            Labels = labels;
        }
        #endregion

        /// <summary>
        /// Appends without checking for null or duplicates. The order of the calls sets the order
        /// of the sub-entries.
        /// </summary>
        public void AddParameter(IParameterEntryBase parameter)
        {
            this.Parameters.Add(parameter);
        }
    }

}
