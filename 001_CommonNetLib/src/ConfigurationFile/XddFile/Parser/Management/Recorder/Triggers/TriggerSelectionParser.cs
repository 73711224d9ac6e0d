/*
 * Parses a trigger selection element into a TriggerSelection that names a channel selection, a
 * parameter selection and a list of triggers. Each recognised child goes to a private helper that
 * gets a dedicated parser from a protected virtual factory: ChannelSelectionReferenceParser,
 * ParameterSelectionReferenceParser or TriggerParser. TriggerGroupParser reaches this class for
 * its trigger selection, and TriggerParser continues down to trigger modes, so this class sits
 * between trigger groups and individual triggers.
 */
using System.Collections.Generic;
using System.Xml;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Channels;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Parameter;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Triggers;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;
using CommonNetLib.ConfigurationFile.XddFile.Data.Management.Recorder.Triggers;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.Recorder.Channels;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.Recorder.Parameter;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.Recorder.Triggers;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Management.Recorder.Channels;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Management.Recorder.Parameter;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Management.Recorder.Triggers {
	public class TriggerSelectionParser : ITriggerSelectionParser {
		public ITriggerSelection Parse(XmlNode triggerSelectionNode) {
			IChannelSelectionReference channelSelectionReference = null;
			IParameterSelectionReference parameterSelectionReference = null;
			List<ITrigger> triggers = new List<ITrigger>();

			// The two selection references are single-valued, so a repeated element replaces the
			// earlier one. Trigger children append to the list in document order.
			foreach (XmlNode childNode in triggerSelectionNode) {
				if (childNode.Name == XmlConstants.ElementChannelSelectionIdRef) {
					channelSelectionReference = ParseChannelSelectionReference(childNode);
				} else if (childNode.Name == XmlConstants.ElementParameterSelectionIdRef) {
					parameterSelectionReference = ParseParameterSelectionReference(childNode);
				} else if (childNode.Name == XmlConstants.ElementTrigger) {
					ITrigger trigger = ParseTrigger(childNode);
					triggers.Add(trigger);
				}
			}

			// Absent references are passed as null, and no trigger children give an empty list.
			return new TriggerSelection(channelSelectionReference, parameterSelectionReference, triggers);
		}

		private IChannelSelectionReference ParseChannelSelectionReference(XmlNode channelSelectionReferenceNode) {
			return CreateChannelSelectionReferenceParser().Parse(channelSelectionReferenceNode);
		}

		private IParameterSelectionReference ParseParameterSelectionReference(XmlNode parameterSelectionReferenceNode) {
			return CreateParameterSelectionReferenceParser().Parse(parameterSelectionReferenceNode);
		}

		private ITrigger ParseTrigger(XmlNode triggerNode) {
			return CreateTriggerParser().Parse(triggerNode);
		}

		protected virtual IChannelSelectionReferenceParser CreateChannelSelectionReferenceParser() {
			return new ChannelSelectionReferenceParser();
		}

		protected virtual IParameterSelectionReferenceParser CreateParameterSelectionReferenceParser() {
			return new ParameterSelectionReferenceParser();
		}

		/// <summary>
		/// Overriding this factory changes how every trigger in the selection is parsed, including
		/// which mode and condition parsers run beneath it.
		/// </summary>
		protected virtual ITriggerParser CreateTriggerParser() {
			return new TriggerParser();
		}
	}
}
