/*
 * Turns an XML element into a TriggerConditionHighValue holding a trigger attribute ID reference
 * and a value. Parse walks the direct children and hands each recognised element to a private
 * helper. Each helper gets a fresh ReferenceParser or ValueParser from a virtual factory and
 * delegates to it.
 */
using System.Xml;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Triggers.Condition;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.DataTypes;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;
using CommonNetLib.ConfigurationFile.XddFile.Data.Management.Recorder.Triggers.Condition;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Common;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Common;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.Recorder.Triggers.Condition;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Parameters;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Management.Recorder.Triggers.Condition {
	public class TriggerConditionHighValueParser : ITriggerConditionHighValueParser {
		public ITriggerConditionHighValue Parse(XmlNode triggerConditionHighValueNode) {
			IIdReference attributeIdReference = null;
			IValue value = null;

			// Only children whose names equal the two constants are handled, and if either occurs
			// twice the later one replaces the first.
			foreach (XmlNode childNode in triggerConditionHighValueNode) {
				if(childNode.Name == XmlConstants.ElementTriggerAttributeIdRef) {
					attributeIdReference = ParseIdReference(childNode);
				} else if(childNode.Name == XmlConstants.ElementValue) {
					value = ParseValue(childNode);
				}
			}

			// A missing child leaves its constructor argument null.
			return new TriggerConditionHighValue(attributeIdReference, value);
		}

		private IIdReference ParseIdReference(XmlNode referenceNode) {
			return CreateIdReferenceParser().Parse(referenceNode);
		}

		private IValue ParseValue(XmlNode valueNode) {
			return CreateValueParser().Parse(valueNode);
		}

		/// <summary>
		/// The factories run once per matching child, so each parse gets its own parser instance. A
		/// subclass can override them to substitute another implementation of the interface.
		/// </summary>
		protected virtual IIdReferenceParser CreateIdReferenceParser() {
			return new ReferenceParser();
		}

		protected virtual IValueParser CreateValueParser() {
			return new ValueParser();
		}
	}
}
