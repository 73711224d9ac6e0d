/*
 * Parses a trigger group element into a TriggerGroup carrying its unique ID, any number of labels
 * and one trigger selection. The ID and labels use helpers inherited from DataElementParser. The
 * trigger selection is delegated to a TriggerSelectionParser, which in turn parses the group's
 * triggers.
 */
using System.Collections.Generic;
using System.Xml;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Triggers;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;
using CommonNetLib.ConfigurationFile.XddFile.Data.Management.Recorder.Triggers;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Common;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.Recorder.Triggers;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Management.Recorder.Triggers {
	public class TriggerGroupParser : DataElementParser, ITriggerGroupParser {
		public ITriggerGroup Parse(XmlNode triggerGroupNode) {
			// The unique ID is read from the group node itself, before its children are visited.
			string uniqueId = ReadNodeUniqueId(triggerGroupNode);
			List<ILabel> labels = new List<ILabel>();
			ITriggerSelection triggerSelection = null;

			// Labels accumulate in document order, so three label children give a list of three. A
			// repeated trigger selection replaces the previous one, and none leaves it null.
			foreach (XmlNode childNode in triggerGroupNode) {
				if (childNode.Name == XmlConstants.ElementLabel) {
					ILabel label = ParseLabel(childNode);
					labels.Add(label);
				} else if (childNode.Name == XmlConstants.ElementTriggerSelection) {
					triggerSelection = ParseTriggerSelection(childNode);
				}
			}

			return new TriggerGroup(uniqueId, labels, triggerSelection);
		}

		private ITriggerSelection ParseTriggerSelection(XmlNode valueNode) {
			return CreateTriggerSelectionParser().Parse(valueNode);
		}

		/// <summary>
		/// Overriding this factory changes how the group's trigger selection is parsed.
		/// </summary>
		protected virtual ITriggerSelectionParser CreateTriggerSelectionParser() {
			return new TriggerSelectionParser();
		}
	}
}
