/*
 * Collects every trigger group child of a selection element into a list and wraps the list in a
 * TriggerGroupSelection. Each group is parsed with a TriggerGroupParser from a virtual factory.
 */
using System.Collections.Generic;
using System.Xml;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Triggers;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;
using CommonNetLib.ConfigurationFile.XddFile.Data.Management.Recorder.Triggers;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.Recorder.Triggers;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Management.Recorder.Triggers {
	public class TriggerGroupSelectionParser : ITriggerGroupSelectionParser {
		public ITriggerGroupSelection Parse(XmlNode triggerGroupSelectionNode) {
			List<ITriggerGroup> triggerGroups = new List<ITriggerGroup>();

			// Groups keep document order and other children are skipped. With no group children,
			// the selection holds an empty list rather than null.
			foreach (XmlNode childNode in triggerGroupSelectionNode) {
				if (childNode.Name == XmlConstants.ElementTriggerGroup) {
					ITriggerGroup triggerGroup = ParseTriggerGroup(childNode);
					triggerGroups.Add(triggerGroup);
				}
			}

			return new TriggerGroupSelection(triggerGroups);
		}

		private ITriggerGroup ParseTriggerGroup(XmlNode triggerGroupNode) {
			return CreateTriggerGroupParser().Parse(triggerGroupNode);
		}

		protected virtual ITriggerGroupParser CreateTriggerGroupParser() {
			return new TriggerGroupParser();
		}
	}
}
