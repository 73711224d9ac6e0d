using System.Collections.Generic;
using System.Xml;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Interfaces;
using InstallerBL.Application.Metadata.Catalogs.BaseClasses;
using InstallerBL.Application.Metadata.Catalogs.Common;
using InstallerBL.Application.Metadata.Interfaces;
using InstallerBL.Application.Metadata.Packages;

namespace InstallerBL.Application.Metadata.Catalogs.Product.UseCases.Elements
{
    /// <summary>
    /// Reference of a catalog package or feature to a bundle package:
    /// <c>&lt;msiReference Id="PKG_X" ProductLanguage="1031" DisplayLanguage="Deutsch"/&gt;</c>.
    /// An empty ProductLanguage means the package serves every language.
    /// </summary>
    public class MsiReference : PayloadElement
    {
        public MsiReference(IErrorManagerEvents errorManagerEvents, BaseViewModel parent, IMediaReader mediaReader)
            : base(errorManagerEvents, parent, mediaReader)
        {
        }

        public string Id { get; set; }

        public string ProductLanguage { get; set; }

        public string DisplayLanguage { get; set; }

        /// <summary>
        /// Set while the package is needed by the selection (and for the chosen language packs).
        /// </summary>
        public bool Active { get; set; }

        /// <summary>
        /// The bundle packages with this Id, connected after reading.
        /// </summary>
        public List<MsiPackage> MsiPackages { get; } = new List<MsiPackage>();

        public override void Read(XmlNode node)
        {
            ReadContent(node);
        }

        protected override void ReadContent(XmlNode node)
        {
            Id = FindRequiredXmlNodeAttributeInnerXmlStringValue("msiReference", node, nameof(Id));
            FindXmlNodeAttributeInnerXmlStringValue(node, nameof(ProductLanguage), out var productLanguage);
            ProductLanguage = productLanguage;
            FindXmlNodeAttributeInnerXmlStringValue(node, nameof(DisplayLanguage), out var displayLanguage);
            DisplayLanguage = displayLanguage;
        }

        public override string ToString()
        {
            return $"MsiReference: Id={Id} ProductLanguage={ProductLanguage} Active={Active}";
        }
    }
}
