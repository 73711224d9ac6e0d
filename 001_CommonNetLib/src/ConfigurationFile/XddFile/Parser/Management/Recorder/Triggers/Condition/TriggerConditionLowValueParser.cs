/*
 * Turns an XML element into a TriggerConditionLowValue made of a trigger attribute ID reference
 * and a value. Parse scans the direct children and routes each recognised one through a private
 * helper. The helper asks a protected virtual factory for a new ReferenceParser or ValueParser and
 * returns its result.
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
	public class TriggerConditionLowValueParser : ITriggerConditionLowValueParser {
		public ITriggerConditionLowValue Parse(XmlNode triggerConditionLowValueNode) {
			IIdReference attributeIdReference = null;
			IValue value = null;

			// Unrecognised children are skipped, and a second attribute reference or value element
			// overwrites the one parsed before it.
			foreach (XmlNode childNode in triggerConditionLowValueNode) {
				if(childNode.Name == XmlConstants.ElementTriggerAttributeIdRef) {
					attributeIdReference = ParseIdReference(childNode);
				} else if(childNode.Name == XmlConstants.ElementValue) {
					value = ParseValue(childNode);
				}
			}

			// If an element is absent, its argument is passed as null.
			return new TriggerConditionLowValue(attributeIdReference, value);
		}

		private IIdReference ParseIdReference(XmlNode referenceNode) {
			return CreateIdReferenceParser().Parse(referenceNode);
		}

		private IValue ParseValue(XmlNode valueNode) {
			return CreateValueParser().Parse(valueNode);
		}

		/// <summary>
		/// The factories are called for every matching child rather than cached, and overriding
		/// them lets a subclass plug in a different parser.
		/// </summary>
		protected virtual IIdReferenceParser CreateIdReferenceParser() {
			return new ReferenceParser();
		}

		protected virtual IValueParser CreateValueParser() {
			return new ValueParser();
		}
	}
}
