/*
 * Parses a parameter-buffer element into a ParameterBuffer holding a single parameter reference,
 * read with the ParseParameterReference helper inherited from DataElementParser.
 */
namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Management.Recorder.Parameter
{
    using System.Xml;

    using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;
    using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Parameter;
    using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;
    using CommonNetLib.ConfigurationFile.XddFile.Data.Management.Recorder.Parameter;
    using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.Recorder.Parameter;

    public class ParameterBufferParser : DataElementParser, IParameterBufferParser
    {
        public IParameterBuffer Parse(XmlNode parameterBufferNode)
        {
            IDataElementReference parameterReference = null;

            foreach (var node in parameterBufferNode)
            {
                var childNode = (XmlNode) node;

                // Only parameter-reference children count. With several, the last one wins, and
                // with none the buffer is built with a null reference. Other child nodes,
                // including text and comments, are passed over.
                if (childNode.Name == XmlConstants.ElementParamIdRef)
                {
                    parameterReference = ParseParameterReference(childNode);
                    continue;
                }
            }

            var parameterBuffer = new ParameterBuffer(parameterReference);

            return parameterBuffer;
        }
    }
}
