/*
 * Parses a parameters element into a Parameters object holding eight id references, one for each
 * recognised child element name from ElementSamplingPeriod through ElementRecorderStatusWord. Each
 * recognised child goes through the same ReferenceParser path. The eight results are passed by
 * position to the constructor.
 */
namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Management.Recorder.Parameter
{
    using System.Xml;

    using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;
    using CommonNetLib.ConfigurationFile.Interfaces.Data.Management.Recorder.Parameter;
    using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;
    using CommonNetLib.ConfigurationFile.XddFile.Data.Management.Recorder.Parameter;
    using CommonNetLib.ConfigurationFile.XddFile.Parser.Common;
    using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Common;
    using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Management.Recorder.Parameter;

    public class ParametersParser : IParametersParser
    {
        public IParameters Parse(XmlNode parametersNode)
        {
            // Every slot starts null, so any of the eight elements missing from the file leaves
            // that reference null in the result. Nothing here requires any of them to be present.
            IIdReference samplingPeriodReference = null;
            IIdReference precedingSamplesReference = null;
            IIdReference maxNbOfSamplesReference = null;
            IIdReference nbOfRecordedSamplesReference = null;
            IIdReference bufferTimestampReference = null;
            IIdReference recorderSnapshotReference = null;
            IIdReference recorderControlWordReference = null;
            IIdReference recorderStatusWordReference = null;

            // Each name is tested in turn, and the continue after a match skips the remaining
            // tests. A child matching none of the eight names, such as a text or comment node,
            // falls through and is ignored. A repeated element overwrites the value from its
            // earlier occurrence.
            foreach (var node in parametersNode)
            {
                var childNode = (XmlNode) node;

                if (childNode.Name == XmlConstants.ElementSamplingPeriod)
                {
                    samplingPeriodReference = ParseIdReference(childNode);
                    continue;
                }

                if (childNode.Name == XmlConstants.ElementPrecedingSamples)
                {
                    precedingSamplesReference = ParseIdReference(childNode);
                    continue;
                }

                if (childNode.Name == XmlConstants.ElementMaxNbOfSamples)
                {
                    maxNbOfSamplesReference = ParseIdReference(childNode);
                    continue;
                }

                if (childNode.Name == XmlConstants.ElementNbOfRecordedSamples)
                {
                    nbOfRecordedSamplesReference = ParseIdReference(childNode);
                    continue;
                }

                if (childNode.Name == XmlConstants.ElementBufferTimestamp)
                {
                    bufferTimestampReference = ParseIdReference(childNode);
                    continue;
                }

                if (childNode.Name == XmlConstants.ElementRecorderSnapshot)
                {
                    recorderSnapshotReference = ParseIdReference(childNode);
                    continue;
                }

                if (childNode.Name == XmlConstants.ElementRecorderControlWord)
                {
                    recorderControlWordReference = ParseIdReference(childNode);
                    continue;
                }

                if (childNode.Name == XmlConstants.ElementRecorderStatusWord)
                {
                    recorderStatusWordReference = ParseIdReference(childNode);
                }
            }

            // The arguments are positional and all have the type IIdReference, so the compiler
            // will not catch two swapped references. Their order here must match the Parameters
            // constructor.
            var parameters = new Parameters(
                samplingPeriodReference,
                precedingSamplesReference,
                maxNbOfSamplesReference,
                nbOfRecordedSamplesReference,
                bufferTimestampReference,
                recorderSnapshotReference,
                recorderControlWordReference,
                recorderStatusWordReference);

            return parameters;
        }

        private IIdReference ParseIdReference(XmlNode referenceNode)
        {
            var parser = CreateIdReferenceParser();
            return parser.Parse(referenceNode);
        }

        /// <summary>
        /// Shared by all eight slots and called once per matched child, so overriding it changes
        /// how every reference in this element is read.
        /// </summary>
        protected virtual IIdReferenceParser CreateIdReferenceParser()
        {
            return new ReferenceParser();
        }
    }
}
