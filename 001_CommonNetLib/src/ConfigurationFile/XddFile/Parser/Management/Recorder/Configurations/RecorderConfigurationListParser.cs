/*
 * Parses a recorder-configuration list element into a RecorderConfigurationList. Each
 * recorder-configuration child is handed to a RecorderConfigurationParser, and the results are
 * collected in document order. Children with other names are ignored, so an empty or unrelated
 * element still yields a list object, just an empty one.
 */
namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Management.Recorder.Configurations
{
    using System.Collections.Generic;
    using System.Xml;

    using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Configurations;
    using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;
    using CommonNetLib.ConfigurationFile.XddFile.Data.Management.Recorder.Configurations;
    using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.Recorder.Configurations;

    public class RecorderConfigurationListParser : IRecorderConfigurationListParser
    {
        public IRecorderConfigurationList Parse(XmlNode recorderConfigurationListNode)
        {
            var configurations = new List<IRecorderConfiguration>();

            foreach (var node in recorderConfigurationListNode)
            {
                var childNode = (XmlNode) node;

                // Matching uses the node's qualified Name. A child written with a namespace prefix
                // is therefore matched only if the constant carries the same prefix.
                if (childNode.Name == XmlConstants.ElementRecorderConfiguration)
                {
                    var configuration = ParseConfiguration(childNode);
                    configurations.Add(configuration);
                }
            }

            var configurationList = new RecorderConfigurationList(configurations);

            return configurationList;
        }

        private IRecorderConfiguration ParseConfiguration(XmlNode configurationNode)
        {
            var parser = CreateConfigurationParser();
            return parser.Parse(configurationNode);
        }

        protected virtual IRecorderConfigurationParser CreateConfigurationParser()
        {
            return new RecorderConfigurationParser();
        }
    }
}
