/*
 * Parses a trigger element into a Trigger holding its unique ID, labels, a trigger mode selection,
 * a trigger condition reference and a conditional support reference. Parse reads the ID from the
 * node, then dispatches each recognised child to a private helper. Each helper builds a dedicated
 * parser through a protected virtual factory, and the mode selection parser goes on to parse each
 * trigger mode. Labels collect into a list, while the other three values keep the last matching
 * child or stay null.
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
using CommonNetLib.ConfigurationFile.XddFile.Parser.Parameters.Constraints;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Management.Recorder.Triggers {
	public class TriggerParser : XmlParser, ITriggerParser {
		public ITrigger Parse(XmlNode triggerNode) {
			// ReadNodeUniqueId comes from the XmlParser base and reads the trigger node itself,
			// not a child.
			string uniqueId = ReadNodeUniqueId(triggerNode);
			List<ILabel> labels = new List<ILabel>();
			ITriggerModeSelection triggerModeSelection = null;
			ITriggerConditionReference triggerConditionReference = null;
			IDataElementReference conditionalSupportReference = null;

			// Children are tested against the four element names in turn, and text nodes, comments
			// and unknown elements fall through every branch. For example, two label children and
			// one mode selection give two labels, a parsed mode selection and null for both
			// references.
			foreach (XmlNode childNode in triggerNode) {
				if (childNode.Name == XmlConstants.ElementLabel) {
					ILabel label = ParseLabel(childNode);
					labels.Add(label);
				} else if (childNode.Name == XmlConstants.ElementTriggerModeSelection) {
					triggerModeSelection = ParseTriggerModeSelection(childNode);
				} else if (childNode.Name == XmlConstants.ElementTriggerConditionReference) {
					triggerConditionReference = ParseTriggerConditionReference(childNode);
				} else if (childNode.Name == XmlConstants.ElementConditionalSupportIdRef) {
					conditionalSupportReference = ParseConditionalSupportReference(childNode);
				}
			}

			return new Trigger(uniqueId, labels, triggerModeSelection, triggerConditionReference, conditionalSupportReference);
		}

		private ILabel ParseLabel(XmlNode labelNode) {
			return CreateLabelParser().ParseLabel(labelNode);
		}

		private ITriggerModeSelection ParseTriggerModeSelection(XmlNode valueNode) {
			return CreateTriggerModeSelectionParser().Parse(valueNode);
		}

		private ITriggerConditionReference ParseTriggerConditionReference(XmlNode valueNode) {
			return CreateTriggerConditionReferenceParser().Parse(valueNode);
		}

		private IIdReference ParseIdReference(XmlNode referenceNode) {
			return CreateIdReferenceParser().Parse(referenceNode);
		}

		/// <summary>
		/// The conditional support ID reference is resolved by a ConditionalSupportReferenceParser
		/// and returned as an IDataElementReference.
		/// </summary>
		private IDataElementReference ParseConditionalSupportReference(XmlNode flagsReferenceNode) {
			return CreateConditionalSupportReferenceParser().Parse(flagsReferenceNode);
		}

		/// <summary>
		/// Each factory is invoked once per matching child. Overriding one replaces the parser for
		/// that kind of child while leaving the others unchanged.
		/// </summary>
		protected virtual ILabelParser CreateLabelParser() {
			return new LabelParser();
		}

		protected virtual ITriggerModeSelectionParser CreateTriggerModeSelectionParser() {
			return new TriggerModeSelectionParser();
		}

		protected virtual ITriggerConditionReferenceParser CreateTriggerConditionReferenceParser() {
			return new TriggerConditionReferenceParser();
		}

		protected virtual IIdReferenceParser CreateIdReferenceParser() {
			return new ReferenceParser();
		}

		protected virtual IDataElementReferenceParser CreateConditionalSupportReferenceParser() {
			return new ConditionalSupportReferenceParser();
		}
	}
}
