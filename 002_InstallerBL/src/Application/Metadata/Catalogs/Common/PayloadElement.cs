/*
 * Base for catalog elements read from XML whose content is either inline or fetched as a separate
 * payload through the media reader. Read first parses a payload child while the type is still
 * Inline. It then asks the media reader for that payload's download URL. If the reader returns
 * XML, that XML is parsed and passed to ReadContent, and PayloadType takes the type the reader
 * reports. ReadContent then runs on the original node only if the type is still Inline. The
 * attribute helpers throw MetaDataInconsistencyException for missing or unparsable values.
 * Relative download URLs resolve against a base taken up the parent chain.
 */
using System;
using System.Xml;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Interfaces;
using InstallerBL.Application.Metadata.Catalogs.BaseClasses;
using InstallerBL.Application.Metadata.Exceptions;
using InstallerBL.Application.Metadata.Interfaces;
using static InstallerNetLib.Definitions.InstallerConstants;

namespace InstallerBL.Application.Metadata.Catalogs.Common
{
    /// <summary>
    /// Summary description for PayloadElement.
    /// </summary>
    /// <seealso cref="InstallerBL.Application.Metadata.Catalogs.BaseClasses.BaseViewModel" />
    public class PayloadElement : BaseViewModel
    {
        /// <summary>
        /// Creates an element with no parent, so GetBaseDownloadUrl yields an empty string for it
        /// unless overridden.
        /// </summary>
        public PayloadElement(
            IErrorManagerEvents errorManagerEvents,
            IMediaReader mediaReader)
            : this(errorManagerEvents, null, mediaReader)
        {

        }

        public PayloadElement(
            IErrorManagerEvents errorManagerEvents, 
            BaseViewModel parent,
            IMediaReader mediaReader) 
            : base(errorManagerEvents, parent)
        {
            MediaReader = mediaReader;
            // Starting as Inline makes ReadPayload scan for a payload child on the first Read.
            // Inline content is also read unless the media reader reports another type.
            PayloadType = PayloadType.Inline;
        }

        public PayloadNode Payload { get; set; }
        public PayloadType PayloadType { get; set; }
        public IMediaReader MediaReader { get; }

        /// <summary>
        /// Searches only the direct children of the root element, with an exact, case-sensitive
        /// name match, and returns the first hit. It throws rather than returning null. For
        /// example, for the root Catalog with children A and B, the name "B" returns B, while "b"
        /// or a grandchild's name throws.
        /// </summary>
        protected XmlNode FindRequiredChildNode(XmlDocument doc, string childNodeName)
        {
            XmlNode childNode = null;
            var childNodeFound = false;

            var xmlElement = doc.DocumentElement;
            if (xmlElement != null)
            {
                foreach (XmlNode xml in xmlElement.ChildNodes)
                {
                    if (xml.Name == childNodeName)
                    {
                        childNode = xml;
                        childNodeFound = true;
                        break;
                    }
                }

                if (!childNodeFound)
                {
                    ThrowChildNodeNotFoundInXmlNode(xmlElement.Name, childNodeName);
                }
            }
            else
            {                
                ThrowXmlDocumentContainsNoDocumentElement();
            }

            return childNode;
        }

        /// <summary>
        /// The identity argument only appears in the exception message. The value is InnerXml, so
        /// entities stay escaped: an attribute holding a&amp;b comes back as "a&amp;amp;b".
        /// </summary>
        protected string FindRequiredXmlNodeAttributeInnerXmlStringValue(string identity, XmlNode node, string attributeName)
        {
            var stringValue =string.Empty;
            var foundValue = FindXmlNodeAttributeInnerXmlStringValue(node, attributeName, out stringValue);
            if (!foundValue)
            {
                ThrowXmlAttributeNotFoundInXmlNodeException(identity,node, attributeName);
            }

            return stringValue;
        }

        /// <summary>
        /// Throws when the attribute is missing; returns its text with escaped characters resolved.
        /// </summary>
        protected string FindRequiredXmlNodeAttributeInnerTextStringValue(string identity, XmlNode node, string attributeName)
        {
            // The first call is kept only for its throw on a missing attribute, and its result is
            // discarded. The second call reads InnerText, so "a&amp;b" in the markup comes back as
            // "a&b".
            FindRequiredXmlNodeAttributeInnerXmlStringValue(identity, node, attributeName);
            FindXmlNodeAttributeInnerTextStringValue(node, attributeName, out var value);
            return value;
        }

        /// <summary>
        /// Names compare case-insensitively with the invariant culture, and the loop does not stop
        /// at a match. If both "ID" and "id" are present, the last one in the collection wins. A
        /// null node or a node without attributes gives false and an empty string.
        /// </summary>
        protected bool FindXmlNodeAttributeInnerXmlStringValue(XmlNode node, string attributeName, out string stringValue)
        {
            var foundValue = false;
            stringValue =string.Empty;

            if (node?.Attributes is {} xmlAttributeCollection)
            {
                foreach (XmlAttribute attr in xmlAttributeCollection)
                {
                    if ( attr != null && attr.Name != null && string.Equals(attr.Name, attributeName, StringComparison.InvariantCultureIgnoreCase))
                    {
                        stringValue = attr.InnerXml;
                        foundValue = true;
                    }
                }
            }

            return foundValue;
        }

        /// <summary>
        /// Same matching rules as the InnerXml variant, including last-match-wins, but returns
        /// unescaped InnerText.
        /// </summary>
        protected bool FindXmlNodeAttributeInnerTextStringValue(XmlNode node, string attributeName, out string stringValue)
        {
            var foundValue = false;
            stringValue =string.Empty;

            if (node?.Attributes is {} xmlAttributeCollection)
            {
                foreach (XmlAttribute attr in xmlAttributeCollection)
                {
                    if ( attr != null && attr.Name != null && string.Equals(attr.Name, attributeName, StringComparison.InvariantCultureIgnoreCase))
                    {
                        stringValue = attr.InnerText;
                        foundValue = true;
                    }
                }
            }

            return foundValue;
        }


        protected bool FindRequiredXmlNodeAttributeBoolValue(string identity,XmlNode node, string attributeName)
        {
            var valueAsString = FindRequiredXmlNodeAttributeInnerXmlStringValue(identity, node, attributeName);
            var value = false;

            // bool.TryParse accepts "true" or "False" in any case, with surrounding whitespace.
            // Values such as "1", "yes" or an empty string all throw.
            var success = bool.TryParse(valueAsString, out value);
            if (success == false)
            {
                ThrowBoolParseError(identity, node.Name, attributeName, valueAsString);
            }

            return value;
        }

        /// <summary>
        /// A missing attribute returns defaultValue. An attribute that is present but unparsable,
        /// including an empty one, throws instead of falling back to the default.
        /// </summary>
        protected bool FindXmlNodeAttributeBoolValue(string identity,XmlNode node, string attributeName,bool defaultValue)
        {
            var value = defaultValue;
            var valueAsString = string.Empty;
            if (FindXmlNodeAttributeInnerXmlStringValue(node, attributeName, out valueAsString))
            {
                var success = bool.TryParse(valueAsString, out value);
                if (success == false)
                {
                    ThrowBoolParseError(identity, node.Name, attributeName, valueAsString);
                }
            }
            return value;
        }


        protected int FindRequiredXmlNodeAttributeIntValue(string identity, XmlNode node, string attributeName)
        {
            var value = 0;
            var valueAsString = FindRequiredXmlNodeAttributeInnerXmlStringValue(identity, node, attributeName);
            // A present but empty or whitespace-only attribute yields 0 instead of throwing, while
            // a missing one throws. For example, "42" gives 42, " 7 " gives 7, and "4.2" throws.
            if (string.IsNullOrWhiteSpace(valueAsString) == false)
            {
                var success = int.TryParse(valueAsString, out value);
                if (success == false)
                {
                    ThrowIntParseError(identity, node.Name, attributeName, valueAsString);
                }
            }
            return value;
        }

        /// <summary>
        /// A missing attribute gives 0. Unlike the required variant, a present but empty attribute
        /// throws, because int.TryParse rejects an empty string.
        /// </summary>
        protected int FindXmlNodeAttributeIntValue(string identity,XmlNode node, string attributeName)
        {
            var value = 0;
            var valueAsString = string.Empty;
            if (FindXmlNodeAttributeInnerXmlStringValue(node, attributeName, out valueAsString))
            {
                var success = int.TryParse(valueAsString, out value);
                if (success == false)
                {
                    ThrowIntParseError(identity, node.Name, attributeName, valueAsString);
                }
            }
            return value;
        }


        private void ThrowXmlDocumentContainsNoDocumentElement()
        {
            throw new MetaDataInconsistencyException("XML Document contains no document element");
        }

        private void ThrowChildNodeNotFoundInXmlNode(string nodeName, string childNodeName)
        {
            throw new MetaDataInconsistencyException("XML child node '" + childNodeName + "' not found in XmlNode '" + nodeName + "'");
        }


        private void ThrowXmlAttributeNotFoundInXmlNodeException(string identity, XmlNode node, string attributeName)
        {
            // A null node or a node without a name is reported as "null" in the message.
            string nodeName = "null";
            if (node != null && node.Name != null)
            {
                nodeName = node.Name;
            }

            throw new MetaDataInconsistencyException("ID: '" + identity + "' Attribute " + attributeName + " not found in XmlNode " + nodeName + "!");
        }

        private void ThrowBoolParseError(string identity,string nodeName, string attributeName, string valueAsString)
        {
            throw new MetaDataInconsistencyException("ID: '" + identity + "' Not possible to convert tag '" + nodeName + "' attribute " + attributeName + " value " + valueAsString + " to bool.");
        }

        private void ThrowIntParseError(string identity, string nodeName, string attributeName, string valueAsString)
        {
            throw new MetaDataInconsistencyException("ID: '" + identity + "' Not possible to convert tag " + nodeName + " attribute " + attributeName + " value " + valueAsString + " to int.");
        }

        /// <summary>
        ///  Reads the payload and the content of this element from the metadata catalog.
        /// </summary>
        /// <param name="node"></param>
        public virtual void Read(XmlNode node)
        {
            // Payload must be parsed first because ReadPayloadContent passes Payload's
            // DownloadUrl, or null when there is no payload child. The reader's answer may switch
            // PayloadType, which then decides whether the inline content below is read as well.
            ReadPayload(node);
            if (ReadPayloadContent(out var payloadContent))
            {
                ReadXml(payloadContent);
            }

            if (PayloadType == PayloadType.Inline)
            {
                ReadContent(node);
            }
        }

        /// <summary>
        /// Subclass hook that does nothing by default. It may receive the fetched payload's root
        /// element, the catalog node itself, or both in one Read when the reader reports Inline.
        /// </summary>
        protected virtual void ReadContent(XmlNode node)
        {
        }

        /// <summary>
        /// Reads the content from the given payload XML.
        /// </summary>
        /// <param name="xml"></param>
        private void ReadXml(string xml)
        {
            var xmlDocument = new XmlDocument();
            // A malformed payload makes LoadXml throw an XmlException, which propagates out of
            // Read. A document without a root element is simply skipped.
            xmlDocument.LoadXml(xml);

            var documentElement = xmlDocument.DocumentElement;
            if (documentElement != null)
            {
                ReadContent(documentElement);
            }
        }

        protected void ReadPayload(XmlNode node)
        {
            // Runs only while the type is Inline. Every child with the payload tag creates a new
            // PayloadNode with this element as its parent, so with several such children the last
            // one stays in Payload.
            if (PayloadType == PayloadType.Inline)
            {
                foreach (XmlNode childNode in node.ChildNodes)
                {
                    if (childNode.Name == InstallerCatalogPayloadTagname)
                    {
                        Payload = new PayloadNode(ErrorManagerEvents, this, MediaReader);
                        Payload.Read(childNode);
                    }
                }
            }
        }

        /// <summary>
        /// Without a media reader this returns false with an empty string. PayloadType changes only
        /// when the reader reports success.
        /// </summary>
        protected bool ReadPayloadContent(out string xml)
        {
            var result = false;
            xml = string.Empty;
            if (MediaReader != null)
            {
                result = MediaReader.Read(Payload?.DownloadUrl, out xml, out var payloadType);
                if (result)
                {
                    PayloadType = payloadType;
                }
            }

            return result;
        }

        protected string ResolveDownloadUrl(string downloadUrl)
        {
            var result = downloadUrl;

            if (!string.IsNullOrEmpty(downloadUrl))
            {
                var url = new Uri(downloadUrl, UriKind.RelativeOrAbsolute);
                if (url.IsAbsoluteUri)
                {
                    result = downloadUrl;
                }
                else
                {
                    var baseUri = new Uri(GetBaseDownloadUrl());
                    var downloadUri = new Uri(baseUri, url);
                    result = downloadUri.AbsoluteUri;
                }
            }

            return result;
        }

        /// <summary>
        /// Asks the parent for its download URL. By default the parent answers with its own base,
        /// so without overrides the lookup climbs until it reaches a parent that is not a
        /// PayloadElement, and the result is an empty string.
        /// </summary>
        public virtual string GetBaseDownloadUrl()
        {
            var downloadUrl = string.Empty;
            if (Parent is PayloadElement payLoadElement)
            {
                downloadUrl = payLoadElement.GetDownloadUrl();
            }

            return downloadUrl;
        }

        /// <summary>
        /// Subclasses that know their own location override this, which ends the upward climb in
        /// GetBaseDownloadUrl.
        /// </summary>
        public virtual string GetDownloadUrl()
        {
            return GetBaseDownloadUrl();
        }
    }
}
