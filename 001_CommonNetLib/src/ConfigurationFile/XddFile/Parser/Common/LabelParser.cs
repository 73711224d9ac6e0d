/*
 * Builds Label objects from XML nodes. ParseLabel and ParseDescription both read the node's
 * content and its language attribute through XmlParser base helpers. The only difference between
 * them is the element name passed to the content reader.
 */
using System.Xml;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.Constraints;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Parameters.UserMessages;
using CommonNetLib.ConfigurationFile.XddFile.Data.Common;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;
using CommonNetLib.ConfigurationFile.XddFile.Data.Parameters.UserMessages;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Common;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Common
{
    public class LabelParser : XmlParser, ILabelParser
    {
        #region Methods
        public ILabel ParseLabel(XmlNode labelNode)
        {
            string content = ReadNodeContent(labelNode, XmlConstants.ElementLabel);
            string language = ReadNodeAttributeValue(labelNode, XmlConstants.AttributeLanguage);
            return new Label(content, language);
        }

        /// <summary>
        /// A description comes back as an ILabel as well, which is why ParameterGroup and
        /// DeviceIdentity can keep descriptions and labels in the same List&lt;ILabel&gt; type.
        /// </summary>
        public ILabel ParseDescription(XmlNode descriptionNode)
        {
            string content = ReadNodeContent(descriptionNode, XmlConstants.ElementDescription);
            string language = ReadNodeAttributeValue(descriptionNode, XmlConstants.AttributeLanguage);
            return new Label(content, language);
        }
        #endregion

        #region Life-cycle
        #endregion
    }

}
