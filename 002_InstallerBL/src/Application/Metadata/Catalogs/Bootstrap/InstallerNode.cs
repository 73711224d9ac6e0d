/*
 * Reads one Installer element of the installer catalog into plain properties: the required
 * Version, the optional Upgrade, its own payload, and, from its children, the product catalog
 * download URL and the Actions. Read skips the base implementation and calls ReadContent directly,
 * so everything is filled in one pass over the node. A ProductCatalog child is read into a
 * temporary object, and only its DownloadUrl is kept.
 */
using System.Xml;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Interfaces;
using InstallerBL.Application.Metadata.Catalogs.BaseClasses;
using InstallerBL.Application.Metadata.Catalogs.Common;
using InstallerBL.Application.Metadata.Catalogs.Product;
using InstallerBL.Application.Metadata.Interfaces;
using InstallerNetLib.Definitions;

namespace InstallerBL.Application.Metadata.Catalogs.Bootstrap
{
    /// <summary>
    /// An Installer element of the installer catalog:
    /// <c>&lt;Installer Version="1.0" Upgrade="1.1"&gt;&lt;Payload .../&gt;&lt;ProductCatalog&gt;&lt;Payload .../&gt;&lt;/ProductCatalog&gt;&lt;Actions&gt;...</c>.
    /// Upgrade names the version this installer upgrades to.
    /// </summary>
    public class InstallerNode : PayloadElement
    {
        public InstallerNode(IErrorManagerEvents errorManagerEvents, BaseViewModel parent, IMediaReader mediaReader)
            : base(errorManagerEvents, parent, mediaReader)
        {
        }

        public string Version { get; private set; }

        public string Upgrade { get; private set; }

        public string ProductCatalogUrl { get; private set; }

        public Actions.Actions Actions { get; private set; }

        /// <summary>
        /// Overrides Read without calling the base, so ReadContent alone defines what is read.
        /// </summary>
        public override void Read(XmlNode node)
        {
            ReadContent(node);
        }

        protected override void ReadContent(XmlNode node)
        {
            Version = FindRequiredXmlNodeAttributeInnerXmlStringValue("Installer", node, nameof(Version));
            // The found flag is ignored, so Upgrade takes the out value as it is, whether or not
            // the attribute exists.
            FindXmlNodeAttributeInnerXmlStringValue(node, nameof(Upgrade), out var upgrade);
            Upgrade = upgrade;
            ReadPayload(node);
            // Child names are compared exactly, and other children are skipped. If ProductCatalog
            // or Actions appears more than once, the last one wins, because ProductCatalogUrl and
            // Actions are overwritten on each match.
            foreach (XmlNode childNode in node.ChildNodes)
            {
                if (childNode.Name == InstallerConstants.ProductCatalogName)
                {
                    // The ProductCatalog object is dropped after reading, so anything it reads
                    // other than DownloadUrl is not kept on this node.
                    var productCatalog = new ProductCatalog(ErrorManagerEvents, this, MediaReader);
                    productCatalog.Read(childNode);
                    ProductCatalogUrl = productCatalog.DownloadUrl;
                }
                else if (childNode.Name == nameof(Actions))
                {
                    Actions = new Actions.Actions(ErrorManagerEvents, this, MediaReader);
                    Actions.Read(childNode);
                }
            }
        }

        public override string ToString()
        {
            return $"InstallerNode: Version={Version} Upgrade={Upgrade} ProductCatalogUrl={ProductCatalogUrl} Payload={Payload}";
        }
    }
}
