/*
 * Parses a trigger mode element into a TriggerMode with its unique ID, its labels and a reference
 * to a trigger condition. Unlike the DataElementParser-based parsers, it derives from XmlParser
 * and does its own label parsing through a LabelParser. The condition reference goes to a
 * TriggerConditionReferenceParser, and both parsers come from protected virtual factories.
 */
using System.Collections.Generic;
using System.Xml;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Triggers;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;
using CommonNetLib.ConfigurationFile.XddFile.Data.Management.Recorder.Triggers;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Common;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Common;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.Recorder.Triggers;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Management.Recorder.Triggers {
	public class TriggerModeParser : XmlParser, ITriggerModeParser {
		public ITriggerMode Parse(XmlNode triggerModeNode) {
			// The unique ID comes from the mode node itself, not from a child.
			string uniqueId = ReadNodeUniqueId(triggerModeNode);
			List<ILabel> labels = new List<ILabel>();
			ITriggerConditionReference triggerConditionReference = null;

			// Each label child adds one entry in document order. For the condition reference the
			// last matching child wins, and if it is absent the reference stays null.
			foreach (XmlNode childNode in triggerModeNode) {
				if (childNode.Name == XmlConstants.ElementLabel) {
					ILabel label = ParseLabel(childNode);
					labels.Add(label);
				} else if (childNode.Name == XmlConstants.ElementTriggerConditionReference) {
					triggerConditionReference = ParseTriggerConditionReference(childNode);
				}
			}

			return new TriggerMode(uniqueId, labels, triggerConditionReference);
		}

		private ILabel ParseLabel(XmlNode labelNode) {
			return CreateLabelParser().ParseLabel(labelNode);
		}

		private ITriggerConditionReference ParseTriggerConditionReference(XmlNode triggerConditionReferenceNode) {
			return CreateTriggerConditionReferenceParser().Parse(triggerConditionReferenceNode);
		}

		/// <summary>
		/// A fresh parser is built for each child handled, so no parser state carries over between
		/// labels.
		/// </summary>
		protected virtual ILabelParser CreateLabelParser() {
			return new LabelParser();
		}

		protected virtual ITriggerConditionReferenceParser CreateTriggerConditionReferenceParser() {
			return new TriggerConditionReferenceParser();
		}
	}
}
