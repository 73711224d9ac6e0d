/*
 * One connector of the device hardware: unique id, identifier, connector type, index, labels and a
 * functionality selection.
 */
using System.Collections.Generic;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.IOs.IO.Function;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;

namespace CommonNetLib.ConfigurationFile.Interfaces.Data.Hardware
{
    public interface IConnector
    {
        string UniqueId { get; }
        string Identifier { get; }
        ConnectorType Type { get; }
        int Index { get; }
        List<ILabel> Labels { get; }
        IFunctionalitySelection FunctionalitySelection { get; }
    }
}
