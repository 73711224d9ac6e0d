using System.Xml;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Interfaces;
using InstallerBL.Application.Metadata.Catalogs.BaseClasses;
using InstallerBL.Application.Metadata.Interfaces;

namespace InstallerBL.Application.Metadata.Catalogs.Product.UseCases
{
    /// <summary>
    /// Reference to a catalog component by its uniqueIDRef; ComponentEntity is the component once
    /// the references are resolved.
    /// </summary>
    public class ComponentRef : UseCaseCatalogElement
    {
        public ComponentRef(IErrorManagerEvents errorManagerEvents, BaseViewModel parent, IMediaReader mediaReader)
            : base(errorManagerEvents, parent, mediaReader)
        {
        }

        public string UniqueIDRef { get; set; }

        public StdCatalogElement ComponentEntity { get; set; }

        public override void Read(XmlNode node)
        {
            ReadContent(node);
        }

        protected override void ReadContent(XmlNode node)
        {
            UniqueIDRef = FindRequiredXmlNodeAttributeInnerXmlStringValue(GetType().Name, node, "uniqueIDRef");
            UniqueId = UniqueIDRef;
            if (FindXmlNodeAttributeInnerXmlStringValue(node, nameof(Visible), out _))
            {
                Visible = FindXmlNodeAttributeBoolValue(UniqueIDRef, node, nameof(Visible), true);
            }
        }

        public override string ToString()
        {
            return $"{GetType().Name}: UniqueIDRef={UniqueIDRef}";
        }
    }
}
