/*
 * Reads a Payload element into a download URL and a size. ReadContent is the whole of Read. The
 * URL attribute is required and goes through ResolveDownloadUrl before it is stored, while the
 * size is read as an int.
 */
using System.Xml;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Interfaces;
using InstallerBL.Application.Metadata.Catalogs.BaseClasses;
using InstallerBL.Application.Metadata.Interfaces;

namespace InstallerBL.Application.Metadata.Catalogs.Common
{
    /// <summary>
    /// A Payload element: <c>&lt;Payload DownloadUrl="..." DownloadSize="..."/&gt;</c>; a relative URL is
    /// resolved against the download URL of the parent elements.
    /// </summary>
    public class PayloadNode : PayloadElement
    {
        public PayloadNode(IErrorManagerEvents errorManagerEvents, BaseViewModel parent, IMediaReader mediaReader)
            : base(errorManagerEvents, parent, mediaReader)
        {
        }

        public string DownloadUrl { get; private set; }

        public int DownloadSize { get; private set; }

        public override void Read(XmlNode node)
        {
            ReadContent(node);
        }

        protected override void ReadContent(XmlNode node)
        {
            // DownloadUrl holds the value ResolveDownloadUrl returns, not the raw attribute text.
            DownloadUrl = ResolveDownloadUrl(FindRequiredXmlNodeAttributeInnerTextStringValue(nameof(PayloadNode), node, nameof(DownloadUrl)));
            // Because DownloadSize is an int, it cannot represent more than int.MaxValue, which is
            // about 2 GB when the value is in bytes.
            DownloadSize = FindXmlNodeAttributeIntValue(nameof(PayloadNode), node, nameof(DownloadSize));
        }

        public override string ToString()
        {
            return $"PayloadNode: DownloadUrl={DownloadUrl} DownloadSize={DownloadSize}";
        }
    }
}
