/*
 * One analog input: unique id, Id string, labels, a PotentiometerReference link, and references to
 * its functionality selection, plural functionality states and state. The potentiometer link sets
 * it apart from IAnalogOutput.
 */
using System.Collections.Generic;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.IOs.IO.Function;

namespace CommonNetLib.ConfigurationFile.Interfaces.Data.Management.IOs.IO
{
    public interface IAnalogInput
    {
        string UniqueId { get;  }
        string Id { get; }
        List<ILabel> Labels { get;  }
        IIdReference PotentiometerReference { get; }
        IFunctionalitySelection FunctionalitySelection { get;}
        IFunctionalityStates FunctionalityStates { get; }
        IState State { get; }
    }
}
