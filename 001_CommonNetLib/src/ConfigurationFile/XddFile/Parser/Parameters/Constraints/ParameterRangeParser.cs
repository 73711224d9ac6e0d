/*
 * Reads a parameter-range element into a ParameterRange with its unique id, an index span and a
 * sub-index span. All bounds are kept as the attribute strings, with no numeric parsing. Sub-index
 * bounds fall back to defaults when absent; index bounds have no fallback.
 */
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.Constraints;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;
using CommonNetLib.ConfigurationFile.XddFile.Data.Parameters.Constraints;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Parameters.Constraints;
using System.Xml;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Parameters.Constraints
{
    public class ParameterRangeParser : XmlParser, IParameterRangeParser
    {
        #region Constants
        /// <summary>
        /// Defaults for a missing sub-index attribute. Together they span the whole one-byte
        /// sub-index range, 0 to 255.
        /// </summary>
        private const string DefaultStartSubIndex = "0x00";
        private const string DefaultLastSubIndex = "0xFF";
        #endregion Constants

        #region Methods
        public IParameterRange Parse(XmlNode parameterRangeNode)
        {
            string uniqueId = ReadNodeUniqueId(parameterRangeNode);

            string startIndex;
            string lastIndex;
            ParseIndex(parameterRangeNode, out startIndex, out lastIndex);

            string startSubIndex;
            string lastSubIndex;
            ParseSubIndex(parameterRangeNode, out startSubIndex, out lastSubIndex);

            return new ParameterRange(uniqueId, startIndex, lastIndex, startSubIndex, lastSubIndex);
        }
        #endregion Methods

        #region Private Methods
        /// <summary>
        /// The attribute names come from the Element constants as they stand. A missing index
        /// attribute is passed on as whatever ReadNodeAttributeValue returns for it.
        /// </summary>
        private void ParseIndex(XmlNode parameterRangeNode, out string startIndex, out string lastIndex)
        {
            startIndex = ReadNodeAttributeValue(parameterRangeNode, XmlConstants.ElementStartIndex);
            lastIndex = ReadNodeAttributeValue(parameterRangeNode, XmlConstants.ElementLastIndex);
        }

        /// <summary>
        /// The fallback is applied to each bound on its own. A range that gives only a start
        /// sub-index of 0x10 therefore ends at 0xFF.
        /// </summary>
        private void ParseSubIndex(XmlNode parameterRangeNode, out string startSubIndex, out string lastSubIndex)
        {
            startSubIndex = ReadNodeAttributeValue(parameterRangeNode, XmlConstants.ElementStartSubIndex) ?? DefaultStartSubIndex;            
            lastSubIndex = ReadNodeAttributeValue(parameterRangeNode, XmlConstants.ElementLastSubIndex) ?? DefaultLastSubIndex;
        }
        #endregion Private Methods
    }
}
