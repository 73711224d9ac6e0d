/*
 * Turns a recorder-configuration element into a RecorderConfiguration built from its unique id,
 * its labels, its configuration values and an acquisition mode. Labels and values are collected
 * from every matching child in document order, each through a new parser from an overridable
 * factory. The acquisition-mode element's text is mapped to the AcquisitionMode enum by a fixed
 * string table.
 */
namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Management.Recorder.Configurations
{
    using System.Collections.Generic;
    using System.Xml;

    using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;
    using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Configurations;
    using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;
    using CommonNetLib.ConfigurationFile.XddFile.Data.Management.Recorder.Configurations;
    using CommonNetLib.ConfigurationFile.XddFile.Parser.Common;
    using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Common;
    using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.Recorder.Configurations;

    public class RecorderConfigurationParser : XmlParser, IRecorderConfigurationParser
    {
        public IRecorderConfiguration Parse(XmlNode recorderConfigurationNode)
        {
            var uniqueId = ReadNodeUniqueId(recorderConfigurationNode);

            var labels = new List<ILabel>();
            var configurationValues = new List<IConfigurationValue>();
            // Starting at Undefined means a configuration without an acquisition-mode element ends
            // with the same value as one whose text is not recognised. After parsing, the two
            // cases cannot be told apart.
            var acquisitionMode = AcquisitionMode.Undefined;

            foreach (var node in recorderConfigurationNode)
            {
                var childNode = (XmlNode) node;

                if (childNode.Name == XmlConstants.ElementLabel)
                {
                    var label = ParseLabel(childNode);
                    labels.Add(label);
                    continue;
                }

                if (childNode.Name == XmlConstants.ElementConfigurationValue)
                {
                    var configurationValue = ParseConfigurationValue(childNode);
                    configurationValues.Add(configurationValue);
                    continue;
                }

                if (childNode.Name == XmlConstants.ElementAcquisitionMode)
                {
                    // If several acquisition-mode elements are present, each one is read and
                    // converted, and the last one decides the result.
                    var content = ReadNodeContent(childNode, XmlConstants.ElementAcquisitionMode);
                    acquisitionMode = ConvertToAcquisitionMode(content);
                }
            }

            var configuration = new RecorderConfiguration(uniqueId, labels, configurationValues, acquisitionMode);

            return configuration;
        }

        /// <summary>
        /// This class parses labels itself through CreateLabelParser, calling ParseLabel on the
        /// returned parser. Overriding that factory therefore changes how every label child is
        /// read.
        /// </summary>
        private ILabel ParseLabel(XmlNode labelNode)
        {
            var labelParser = CreateLabelParser();
            return labelParser.ParseLabel(labelNode);
        }

        private IConfigurationValue ParseConfigurationValue(XmlNode configurationValueNode)
        {
            var parser = CreateConfigurationValueParser();
            return parser.Parse(configurationValueNode);
        }

        /// <summary>
        /// The match is exact and case-sensitive. "continuous" gives Continuous and "singleTrigger"
        /// gives SingleTrigger. "Continuous", a value with surrounding spaces, an empty string and
        /// null all fall to the default branch and give Undefined.
        /// </summary>
        private AcquisitionMode ConvertToAcquisitionMode(string value)
        {
            AcquisitionMode acquisitionMode;

            switch (value)
            {
                case "continuous":
                    acquisitionMode = AcquisitionMode.Continuous;
                    break;

                case "singleTrigger":
                    acquisitionMode = AcquisitionMode.SingleTrigger;
                    break;

                default:
                    acquisitionMode = AcquisitionMode.Undefined;
                    break;
            }

            return acquisitionMode;
        }

        protected virtual ILabelParser CreateLabelParser()
        {
            return new LabelParser();
        }

        protected virtual IConfigurationValueParser CreateConfigurationValueParser()
        {
            return new ConfigurationValueParser();
        }
    }
}
