/*
 * One analog output: unique id, Id, a BaseUniqueId, labels, functionality selection, plural
 * functionality states and state. Unlike IAnalogInput, it has no potentiometer link.
 */
using System.Collections.Generic;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.IOs.IO.Function;

namespace CommonNetLib.ConfigurationFile.Interfaces.Data.Management.IOs.IO
{
    public interface IAnalogOutput
    {
        string UniqueId { get; }
        string Id { get;  }
        string BaseUniqueId { get; }
        List<ILabel> Labels { get; }
        IFunctionalitySelection FunctionalitySelection { get; }
        IFunctionalityStates FunctionalityStates { get; }
        IState State { get; }
    }
}
