/*
 * Builds a TriggerConditionHigh from an XML element by reading two of its direct children: a
 * parameter reference and a default value, both parsed by helpers inherited from
 * DataElementParser.
 */
using System.Xml;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Triggers.Condition;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.Constraints;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;
using CommonNetLib.ConfigurationFile.XddFile.Data.Management.Recorder.Triggers.Condition;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.Recorder.Triggers.Condition;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Management.Recorder.Triggers.Condition {
	public class TriggerConditionHighParser : DataElementParser, ITriggerConditionHighParser {
		public ITriggerConditionHigh Parse(XmlNode triggerConditionHighNode) {
			IDataElementReference parameterDataElementReference = null;
			IDefaultValue defaultValue = null;

			// Enumerating the node visits its child nodes in document order. Text, comment and
			// unrecognised children match no branch and are skipped. A repeated element overwrites
			// the earlier result, so the last one wins.
			foreach (XmlNode childNode in triggerConditionHighNode) {
				if(childNode.Name == XmlConstants.ElementParamIdRef) {
					parameterDataElementReference = ParseParameterReference(childNode);
				} else if (childNode.Name == XmlConstants.ElementDefaultValue) {
					defaultValue = ParseDefaultValue(childNode);
				}
			}

			// Each argument is still null when its child element was absent.
			return new TriggerConditionHigh(parameterDataElementReference, defaultValue);
		}
	}
}
