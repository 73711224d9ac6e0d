/*
 * Reads one language's notes from its XML node: the required lang attribute, an optional download
 * URL and the inline text. When the node has no text of its own, it falls back to text fetched
 * through the media reader.
 */
using System.Xml;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Interfaces;
using InstallerBL.Application.Metadata.Catalogs.BaseClasses;
using InstallerBL.Application.Metadata.Catalogs.Common;
using InstallerBL.Application.Metadata.Interfaces;

namespace InstallerBL.Application.Metadata.Catalogs.Product.UseCases.Elements
{
    /// <summary>
    /// Release notes in one language: <c>&lt;Note lang="en" DownloadUrl="notes_en.html"&gt;text&lt;/Note&gt;</c>.
    /// Without inline text the notes are read from the download URL.
    /// </summary>
    public class Note : PayloadElement
    {
        public Note(IErrorManagerEvents errorManagerEvents, BaseViewModel parent, IMediaReader mediaReader)
            : base(errorManagerEvents, parent, mediaReader)
        {
        }

        public string Lang { get; private set; }

        public string Text { get; private set; }

        public string DownloadUrl { get; private set; }

        /// <summary>
        /// True for an English note ("en", "en-US").
        /// </summary>
        public bool DefaultLanguage()
        {
            // Prefix test on the lowercased code, so "EN-gb" and "en" give true and a missing lang
            // gives false.
            return Lang != null && Lang.ToLower().StartsWith("en");
        }

        public override void Read(XmlNode node)
        {
            ReadContent(node);
        }

        protected override void ReadContent(XmlNode node)
        {
            Lang = FindRequiredXmlNodeAttributeInnerXmlStringValue("Note", node, "lang");
            FindXmlNodeAttributeInnerTextStringValue(node, nameof(DownloadUrl), out var downloadUrl);
            DownloadUrl = ResolveDownloadUrl(downloadUrl);
            Text = node.InnerText;
            // The fetched text replaces the inline text only when all four hold: that text is
            // empty or whitespace, a URL is set, a reader exists and its Read reports success.
            // Otherwise Text keeps the inner text, which may be empty.
            if (string.IsNullOrWhiteSpace(Text) && !string.IsNullOrEmpty(DownloadUrl) && MediaReader != null
                && MediaReader.Read(DownloadUrl, out var text))
            {
                Text = text;
            }
        }
    }
}
