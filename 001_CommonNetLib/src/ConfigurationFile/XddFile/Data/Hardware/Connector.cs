/*
 * Describes one connector as a read-only record: a unique id, an identifier, a type, an index,
 * localized labels and a functionality selection. The constructor stores each argument as given,
 * with no checks, so null labels or a null selection pass straight through. Connectors groups
 * these records, and DeviceHardware reaches them through ConnectorsList.
 */
using System.Collections.Generic;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Hardware;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.IOs.IO.Function;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;

namespace CommonNetLib.ConfigurationFile.XddFile.Data.Hardware
{

    public class Connector : IConnector
    {
        #region Properties
        public string UniqueId { get; }
        public string Identifier { get; }
        public ConnectorType Type { get; }
        public int Index { get; }
        public List<ILabel> Labels { get; }
        public IFunctionalitySelection FunctionalitySelection { get; }
        #endregion

        #region Life-cycle
        public Connector(string uniqueId, string identifier, ConnectorType type, int index,
            List<ILabel> labels, IFunctionalitySelection functionalitySelection)
        {
            UniqueId = uniqueId;
            Identifier = identifier;
            Type = type;
            Index = index;
            // Only the reference is kept, so later changes the caller makes to this list show
            // through Labels.
            Labels = labels;
            FunctionalitySelection = functionalitySelection;
        }
        #endregion
    }

}
