/*
 * Trigger mode with a unique id and labels, bound to the condition reference that supplies its
 * values.
 */
using System.Collections.Generic;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;

namespace CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Triggers
{
    public interface ITriggerMode
    {
        string UniqueId { get;  }
        List<ILabel> Labels { get;  }
        ITriggerConditionReference TriggerConditionReference { get;  }
    }
}
