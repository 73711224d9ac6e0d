/*
 * Builds a TriggerConditionMask from an XML element, reading a parameter reference and a default
 * value from its direct children with the ParseParameterReference and ParseDefaultValue helpers
 * inherited from DataElementParser.
 */
using System.Xml;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Triggers.Condition;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.Constraints;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;
using CommonNetLib.ConfigurationFile.XddFile.Data.Management.Recorder.Triggers.Condition;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.Recorder.Triggers.Condition;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Management.Recorder.Triggers.Condition {
	public class TriggerConditionMaskParser : DataElementParser, ITriggerConditionMaskParser {
		public ITriggerConditionMask Parse(XmlNode triggerConditionMaskNode) {
			IDataElementReference parameterDataElementReference = null;
			IDefaultValue defaultValue = null;

			// Child nodes are checked in document order. Anything other than the two recognised
			// elements is ignored, and for a repeated element the last one is kept.
			foreach (XmlNode childNode in triggerConditionMaskNode) {
				if (childNode.Name == XmlConstants.ElementParamIdRef) {
					parameterDataElementReference = ParseParameterReference(childNode);
				} else if (childNode.Name == XmlConstants.ElementDefaultValue) {
					defaultValue = ParseDefaultValue(childNode);
				}
			}

			// A value whose element never appeared is passed as null.
			return new TriggerConditionMask(parameterDataElementReference, defaultValue);
		}
	}
}
