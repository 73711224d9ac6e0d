/*
 * Holds one language-tagged text entry read from a "Label" XML element: the required lang
 * attribute becomes Lang and the element's text becomes Content.
 */
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Interfaces;
using InstallerBL.Application.Metadata.Catalogs.BaseClasses;
using InstallerBL.Application.Metadata.Catalogs.Common;
using InstallerBL.Application.Metadata.Interfaces;
using System.Xml;

namespace InstallerBL.Application.Metadata.Catalogs.Conditions
{
    public class Label : PayloadElement
    {
        public Label(IErrorManagerEvents errorManagerEvents, IMediaReader mediaReader)
            : base(errorManagerEvents, mediaReader)
        {
        }

        public Label(IErrorManagerEvents errorManagerEvents, BaseViewModel parent, IMediaReader mediaReader)
            : base(errorManagerEvents, parent, mediaReader)
        {
        }

        public string Lang { get; private set; }
        public string Content { get; private set; }

        /// <summary>
        /// Lang is lowercased and checked for an "en" prefix, so "en", "en-US" and "EN-GB" all
        /// count as the default language.
        /// </summary>
        public bool DefaultLanguage()
        {
            return Lang.ToLower().StartsWith("en");
        }

        public override void Read(XmlNode node)
        {
            // The error-reporting helper is told the element name "Label" for a missing lang
            // attribute.
            this.Lang = this.FindRequiredXmlNodeAttributeInnerXmlStringValue("Label", node, "lang");
            // InnerText joins the text of any nested elements and drops their markup.
            this.Content = node.InnerText;
        }
    }
}
