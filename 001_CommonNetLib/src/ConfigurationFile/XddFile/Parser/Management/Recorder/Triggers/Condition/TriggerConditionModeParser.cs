/*
 * Builds a TriggerConditionMode from an XML element whose only recognised child is a parameter ID
 * reference, parsed by ParseParameterReference inherited from DataElementParser.
 */
using System.Xml;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Triggers.Condition;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;
using CommonNetLib.ConfigurationFile.XddFile.Data.Management.Recorder.Triggers.Condition;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.Recorder.Triggers.Condition;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Management.Recorder.Triggers.Condition {
	public class TriggerConditionModeParser : DataElementParser, ITriggerConditionModeParser {
		public ITriggerConditionMode Parse(XmlNode triggerConditionModeNode) {
			IDataElementReference parameterDataElementReference = null;

			// Other children are ignored. With no matching child, the reference passed on is null,
			// and with several, the last one is kept.
			foreach (XmlNode childNode in triggerConditionModeNode) {
				if(childNode.Name == XmlConstants.ElementParamIdRef) {
					parameterDataElementReference = ParseParameterReference(childNode);
				}
			}

			return new TriggerConditionMode(parameterDataElementReference);
		}
	}
}
