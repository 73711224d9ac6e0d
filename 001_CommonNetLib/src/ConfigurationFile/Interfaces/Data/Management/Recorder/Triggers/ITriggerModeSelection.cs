/*
 * Holds the list of trigger modes available for selection.
 */
using System.Collections.Generic;

namespace CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Triggers
{
    public interface ITriggerModeSelection
    {
        List<ITriggerMode> TriggerModes { get;  }
    }
}
