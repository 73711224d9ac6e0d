/*
 * Has the same member set as IDigitalInput, but the two are separate types, so one cannot be
 * passed where the other is expected.
 */
using System.Collections.Generic;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.IOs.IO.Function;

namespace CommonNetLib.ConfigurationFile.Interfaces.Data.Management.IOs.IO
{
    public interface IDigitalOutput
    {
        string UniqueId { get;  }
        string Id { get; }
        List<ILabel> Labels { get;  }
        IFunctionalitySelection FunctionalitySelection { get; }
        IFunctionalityState FunctionalityState { get;  }
        IPolarity Polarity { get; }
        IState State { get;  }
    }
}
