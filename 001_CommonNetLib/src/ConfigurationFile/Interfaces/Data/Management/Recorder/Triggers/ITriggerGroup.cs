/*
 * Labelled, uniquely identified trigger group holding one ITriggerSelection of channels,
 * parameters and triggers.
 */
using System.Collections.Generic;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;

namespace CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Triggers
{
    public interface ITriggerGroup
    {
        string UniqueId { get;  }
        List<ILabel> Labels { get;  }
        ITriggerSelection TriggerSelection { get;  }      
    }
}
