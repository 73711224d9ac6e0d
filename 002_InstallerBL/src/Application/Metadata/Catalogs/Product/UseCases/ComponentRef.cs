using System.Xml;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Interfaces;
using InstallerBL.Application.Metadata.Catalogs.BaseClasses;
using InstallerBL.Application.Metadata.Catalogs.Common;
using InstallerBL.Application.Metadata.Interfaces;

namespace InstallerBL.Application.Metadata.Catalogs.Product.UseCases
{
    /// <summary>
    /// Reference to a catalog component by its uniqueIDRef; ComponentEntity is the component once
    /// the references are resolved.
    /// </summary>
    public class ComponentRef : PayloadElement
    {
        public ComponentRef(IErrorManagerEvents errorManagerEvents, BaseViewModel parent, IMediaReader mediaReader)
            : base(errorManagerEvents, parent, mediaReader)
        {
        }

        public string UniqueIDRef { get; set; }

        public StdCatalogElement ComponentEntity { get; set; }

        /// <summary>
        /// False when the component is shown nowhere (it stays active without the user's choice).
        /// </summary>
        public bool Visible { get; set; } = true;

        public override void Read(XmlNode node)
        {
            ReadContent(node);
        }

        protected override void ReadContent(XmlNode node)
        {
            UniqueIDRef = FindRequiredXmlNodeAttributeInnerXmlStringValue(GetType().Name, node, "uniqueIDRef");
            Visible = FindXmlNodeAttributeBoolValue(UniqueIDRef, node, nameof(Visible), true);
        }

        public override string ToString()
        {
            return $"{GetType().Name}: UniqueIDRef={UniqueIDRef}";
        }
    }
}
