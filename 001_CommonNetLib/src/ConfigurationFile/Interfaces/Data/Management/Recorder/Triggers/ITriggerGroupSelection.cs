/*
 * Wraps the list of trigger groups a recorder offers.
 */
using System.Collections.Generic;

namespace CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Triggers
{
    public interface ITriggerGroupSelection
    {
       List<ITriggerGroup> TriggerGroups { get; }
    }
}
