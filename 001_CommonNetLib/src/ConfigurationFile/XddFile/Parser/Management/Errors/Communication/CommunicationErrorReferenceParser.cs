/*
 * Produces a CommunicationErrorReference from the element's unique-id-reference attribute. It
 * mirrors ReferenceParser but returns the data-element reference type, so it can stand wherever an
 * IDataElementReferenceParser is expected.
 */
using System.Xml;
using CommonNetLib.ConfigurationFile.Interfaces.Data.Common;
using CommonNetLib.ConfigurationFile.XddFile.Data.Definitions;
using CommonNetLib.ConfigurationFile.XddFile.Data.Management.Errors.Communication;
using CommonNetLib.ConfigurationFile.XddFile.Parser.Interfaces.Common;

namespace CommonNetLib.ConfigurationFile.XddFile.Parser.Management.Errors.Communication
{
    /// <summary>
    /// Parses the "CommunicationErrorReference" XddFile element and returns a new CommunicationErrorReference instance.
    /// </summary>
    public class CommunicationErrorReferenceParser : XmlParser, IDataElementReferenceParser
    {
        #region IDataElementReferenceParser Members

        public IDataElementReference Parse(XmlNode communicationErrorReferenceNode)
        {
            // Only the attribute is read; the element's child nodes and text content are not
            // examined.
            return new CommunicationErrorReference(ReadNodeAttributeValue(communicationErrorReferenceNode, XmlConstants.AttributeUniqueIdReference));
        }

        #endregion
    }
}
