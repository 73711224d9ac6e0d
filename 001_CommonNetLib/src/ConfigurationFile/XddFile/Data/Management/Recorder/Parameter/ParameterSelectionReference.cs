/*
 * Pairs a selection identifier with a trigger mode selection, both stored once and read through
 * get-only properties; nothing here checks that the identifier matches an existing parameter
 * selection.
 */
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Triggers;


using IIRParameterSelectionReference = CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Parameter.IParameterSelectionReference;

namespace CommonNetLib.ConfigurationFile.XddFile.Data.Management.Recorder.Parameter
{
    public class ParameterSelectionReference : IIRParameterSelectionReference
    {
        public ParameterSelectionReference(string uniqueId, ITriggerModeSelection triggerModeSelection)
        {
            this.UniqueId = uniqueId;
            this.TriggerModeSelection = triggerModeSelection;
        }

        public string UniqueId { get; }

        public ITriggerModeSelection TriggerModeSelection { get; }
    }
}
