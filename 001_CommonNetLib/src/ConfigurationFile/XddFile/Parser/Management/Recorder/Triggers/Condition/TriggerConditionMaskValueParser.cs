/*
 * Turns an XML element into a TriggerConditionMaskValue holding a trigger attribute ID reference
 * and a value. Parse visits the direct children and sends each recognised one to a private helper.
 * That helper builds a ReferenceParser or ValueParser through a protected virtual factory and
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
	public class TriggerConditionMaskValueParser : ITriggerConditionMaskValueParser {
		public ITriggerConditionMaskValue Parse(XmlNode triggerConditionMaskValueNode) {
			IIdReference attributeIdReference = null;
			IValue value = null;

			// Names are compared exactly against the constants and other children are skipped. For
			// example, two value children yield only the second parsed value.
			foreach (XmlNode childNode in triggerConditionMaskValueNode) {
				if(childNode.Name == XmlConstants.ElementTriggerAttributeIdRef) {
					attributeIdReference = ParseIdReference(childNode);
				} else if (childNode.Name == XmlConstants.ElementValue) {
					value = ParseValue(childNode);
				}
			}

			// Absent elements leave their arguments null.
			return new TriggerConditionMaskValue(attributeIdReference, value);
		}

		private IIdReference ParseIdReference(XmlNode referenceNode) {
			return CreateIdReferenceParser().Parse(referenceNode);
		}

		private IValue ParseValue(XmlNode valueNode) {
			return CreateValueParser().Parse(valueNode);
		}

		/// <summary>
		/// A new parser is created for each child handled, and a subclass may override these
		/// factories to return another implementation.
		/// </summary>
		protected virtual IIdReferenceParser CreateIdReferenceParser() {
			return new ReferenceParser();
		}

		protected virtual IValueParser CreateValueParser() {
			return new ValueParser();
		}
	}
}
