/*
 * Builds a TriggerConditionParameterValue from an XML element. It reads a parameter reference
 * through the inherited ParseParameterReference and sets two flags from the presence of marker
 * elements.
 */
using System.Xml;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Triggers.Condition;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;
using CommonNetLib.ConfigurationFile.XddFile.Data.Management.Recorder.Triggers.Condition;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.Recorder.Triggers.Condition;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Management.Recorder.Triggers.Condition {
	public class TriggerConditionParameterValueParser : DataElementParser, ITriggerConditionParameterValueParser {
		public ITriggerConditionParameterValue Parse(XmlNode triggerConditionParameterValueNode) {
			// Both flags start false and become true merely because the matching child element
			// exists. The element's content and attributes are not read, so even an empty
			// selected-channel element sets selectedChannel.
			bool selectedChannel = false;
			bool selectedParameter = false;
			IDataElementReference parameterDataElementReference = null;

			// For example, a parameter reference child plus a selected-parameter child yields
			// selectedChannel false, selectedParameter true and the parsed reference. With no
			// reference child, the reference is null.
			foreach (XmlNode childNode in triggerConditionParameterValueNode) {
				if (childNode.Name == XmlConstants.ElementParamIdRef) {
					parameterDataElementReference = ParseParameterReference(childNode);
				} else if (childNode.Name == XmlConstants.ElementSelectedChannel) {
					selectedChannel = true;
				} else if (childNode.Name == XmlConstants.ElementSelectedParameter) {
					selectedParameter = true;
				}
			}

			return new TriggerConditionParameterValue(selectedChannel, selectedParameter, parameterDataElementReference);
		}
	}
}
