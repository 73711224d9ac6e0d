/*
 * Builds a TriggerConditionLow from an XML element by picking out its parameter reference and
 * default value children, which are parsed with the ParseParameterReference and ParseDefaultValue
 * helpers inherited from DataElementParser.
 */
using System.Xml;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Triggers.Condition;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.Constraints;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;
using CommonNetLib.ConfigurationFile.XddFile.Data.Management.Recorder.Triggers.Condition;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.Recorder.Triggers.Condition;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Management.Recorder.Triggers.Condition {
	public class TriggerConditionLowParser : DataElementParser, ITriggerConditionLowParser {
		public ITriggerConditionLow Parse(XmlNode triggerConditionLowNode) {
			IDataElementReference parameterDataElementReference = null;
			IDefaultValue defaultValue = null;

			// Children are visited in document order and unmatched nodes such as text or comments
			// are ignored. When an element repeats, only the last occurrence survives.
			foreach (XmlNode childNode in triggerConditionLowNode) {
				if (childNode.Name == XmlConstants.ElementParamIdRef) {
					parameterDataElementReference = ParseParameterReference(childNode);
				} else if (childNode.Name == XmlConstants.ElementDefaultValue) {
					defaultValue = ParseDefaultValue(childNode);
				}
			}

			// Either argument stays null if its element was not found.
			return new TriggerConditionLow(parameterDataElementReference, defaultValue);
		}
	}
}
