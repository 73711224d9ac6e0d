/*
 * Builds a TriggerConditionModeValue from an XML element by finding its enumeration entry ID
 * reference child. That child is parsed through an EnumerationEntryReferenceParser obtained from a
 * virtual factory.
 */
using System.Xml;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Triggers.Condition;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;
using CommonNetLib.ConfigurationFile.XddFile.Data.Management.Recorder.Triggers.Condition;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Common;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.Recorder.Triggers.Condition;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Parameters.DataTypes;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Management.Recorder.Triggers.Condition {
	public class TriggerConditionModeValueParser : ITriggerConditionModeValueParser {
		public ITriggerConditionModeValue Parse(XmlNode triggerConditionModeValueNode) {
			IDataElementReference enumEntryReference = null;

			// The last matching child wins, and if none is present the result wraps a null
			// reference.
			foreach (XmlNode childNode in triggerConditionModeValueNode) {
				if (childNode.Name == XmlConstants.ElementEnumEntryIdRef) {
					enumEntryReference = ParseIdReference(childNode);
				}
			}

			return new TriggerConditionModeValue(enumEntryReference);	
		}

		private IDataElementReference ParseIdReference(XmlNode referenceNode) {
			return CreateEnumerationEntryReferenceParser().Parse(referenceNode);
		}

		/// <summary>
		/// A subclass can override this to supply a different IDataElementReferenceParser. A new
		/// instance is created for each reference parsed.
		/// </summary>
		protected virtual IDataElementReferenceParser CreateEnumerationEntryReferenceParser() {
			return new EnumerationEntryReferenceParser();
		}
	}
}
