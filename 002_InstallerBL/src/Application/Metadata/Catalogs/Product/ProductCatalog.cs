namespace InstallerBL.Application.Metadata.Catalogs.Product
{
    using System.Text;
    using System.Xml;
    using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Interfaces;
    using InstallerBL.Application.Metadata.Catalogs.BaseClasses;
    using InstallerBL.Application.Metadata.Catalogs.Common;
    using InstallerBL.Application.Metadata.Interfaces;
    using System.Reflection;
    using InstallerNetLib.Logging;

    /// <summary>
    /// Defines the <see cref="ProductCatalog" />.
    /// </summary>
    public class ProductCatalog : PayloadElement
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ProductCatalog"/> class.
        /// </summary>
        /// <param name="errorManagerEvents"></param>
        /// <param name="parent">The base view model.</param>
        /// <param name="mediaReader"></param>
        public ProductCatalog(IErrorManagerEvents errorManagerEvents, BaseViewModel parent, IMediaReader mediaReader) : base(errorManagerEvents, parent, mediaReader)
        {
            WixLogger.Debug(GetType().Name + "::" + MethodBase.GetCurrentMethod().Name, $"Instantiates: {this}");
        }

        /// <summary>
        /// Gets the DownloadUrl.
        /// </summary>
        public string DownloadUrl
        {
            // Returns an empty string rather than null when no payload has been read.
            get
            {
                string downloadUrl = string.Empty;
                if (Payload != null)
                {
                    downloadUrl = Payload.DownloadUrl;
                }

                return downloadUrl;
            }
        }

        /// <summary>
        /// Read the product xml node.
        /// </summary>
        /// <param name="node">The XmlNode.</param>
        public override void Read(XmlNode node)
        {
            // Overridden to skip the base read sequence; only the payload of the node is read.
            ReadContent(node);
        }

        /// <summary>
        /// Read the product xml sub nodes.
        /// </summary>
        /// <param name="node">The XmlNode.</param>
        protected override void ReadContent(XmlNode node)
        {
            // Everything except the payload inside the product node is ignored.
            this.ReadPayload(node);
        }

        /// <inheritdoc/>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("ProductCatalog: ");
            // DownloadUrl is safe to call here because it handles a missing payload.
            sb.AppendLine("DownloadUrl = " + this.DownloadUrl);
            sb.AppendLine(Payload != null ? $"Payload: {Payload}" : "Payload is null.");

            return sb.ToString();
        }
    }
}
