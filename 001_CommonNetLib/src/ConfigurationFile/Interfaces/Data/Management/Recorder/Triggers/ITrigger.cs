/*
 * One trigger: unique id, labels, the trigger modes it offers, its condition reference, and a
 * conditional support parameter reference.
 */
using System.Collections.Generic;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;

namespace CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Triggers
{
    public interface ITrigger
    {
        string UniqueId { get;  }
        List<ILabel> Labels { get;  }
        ITriggerModeSelection TriggerModeSelection { get;  }
        ITriggerConditionReference TriggerConditionReference { get;  }
        IDataElementReference ConditionalSupportReference { get;}
    }
}
