/*
 * Collects every trigger mode child of a selection element into a list and wraps it in a
 * TriggerModeSelection. Each mode is parsed by a TriggerModeParser created through a virtual
 * factory.
 */
using System.Collections.Generic;
using System.Xml;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Triggers;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;
using CommonNetLib.ConfigurationFile.XddFile.Data.Management.Recorder.Triggers;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.Recorder.Triggers;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Management.Recorder.Triggers {
	public class TriggerModeSelectionParser : ITriggerModeSelectionParser {
		public ITriggerModeSelection Parse(XmlNode triggerModeSelectionNode) {
			List<ITriggerMode> triggerModes = new List<ITriggerMode>();

			// Non-mode children are skipped and modes keep document order. An element with no mode
			// children produces an empty list, not null.
			foreach (XmlNode childNode in triggerModeSelectionNode) {
				if (childNode.Name == XmlConstants.ElementTriggerMode) {
					ITriggerMode triggerMode = ParseTriggerMode(childNode);
					triggerModes.Add(triggerMode);
				}
			}

			return new TriggerModeSelection(triggerModes);
		}

		private ITriggerMode ParseTriggerMode(XmlNode triggerModeNode) {
			return CreateTriggerModeParser().Parse(triggerModeNode);
		}

		/// <summary>
		/// A subclass can override this to change how each trigger mode is parsed.
		/// </summary>
		protected virtual ITriggerModeParser CreateTriggerModeParser() {
			return new TriggerModeParser();
		}
	}
}
