/*
 * Builds a TriggerConditionParameter from an XML element by parsing its parameter ID reference
 * child with the ParseParameterReference helper inherited from DataElementParser.
 */
using System.Xml;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Triggers.Condition;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;
using CommonNetLib.ConfigurationFile.XddFile.Data.Management.Recorder.Triggers.Condition;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.Recorder.Triggers.Condition;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Management.Recorder.Triggers.Condition {
	public class TriggerConditionParameterParser : DataElementParser, ITriggerConditionParameterParser {
		public ITriggerConditionParameter Parse(XmlNode triggerConditionParameterNode) {
			IDataElementReference parameterDataElementReference = null;

			// Other children are skipped. If no reference child exists the condition receives
			// null, and if several exist the last one wins.
			foreach (XmlNode childNode in triggerConditionParameterNode) {
				if(childNode.Name == XmlConstants.ElementParamIdRef) {
					parameterDataElementReference = ParseParameterReference(childNode);
				}
			}

			return new TriggerConditionParameter(parameterDataElementReference);
		}
	}
}
