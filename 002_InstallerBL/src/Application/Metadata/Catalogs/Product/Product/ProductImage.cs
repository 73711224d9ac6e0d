using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Interfaces;
using InstallerBL.Application.Metadata.Catalogs.BaseClasses;
using InstallerBL.Application.Metadata.Catalogs.Common;
using InstallerBL.Application.Metadata.Interfaces;
using System.Xml;

namespace InstallerBL.Application.Metadata.Catalogs.Product.Product
{
    /// <summary>
    /// Provides a view model for a product image detail element.
    /// </summary>
    /// <seealso cref="InstallerBL.Application.Metadata.Catalogs.Common.PayloadElement" />
    public class ProductImage : PayloadElement
    {
        #region Public Properties

        /// <summary>
        /// Gets or sets the encoding.
        /// </summary>
        /// <value>The encoding.</value>
        public string Encoding { get; set; }

        /// <summary>
        /// Gets or sets the content.
        /// </summary>
        /// <value>The content.</value>
        public string Content { get; set; }

        #endregion Public Properties

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ProductImage"/> class.
        /// </summary>
        /// <param name="errorManagerEvents">The error manager events.</param>
        /// <param name="mediaReader">The media reader.</param>
        public ProductImage(IErrorManagerEvents errorManagerEvents, IMediaReader mediaReader)
            : this(errorManagerEvents, null, mediaReader)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProductImage"/> class.
        /// </summary>
        /// <param name="errorManagerEvents">The error manager events.</param>
        /// <param name="parent">The parent.</param>
        /// <param name="mediaReader">The media reader.</param>
        public ProductImage(IErrorManagerEvents errorManagerEvents, BaseViewModel parent, IMediaReader mediaReader)
            : base(errorManagerEvents, parent, mediaReader)
        {
        }

        #endregion Constructors

        #region Protected Methods

        /// <summary>
        /// Reads the content from the XML node.
        /// </summary>
        /// <param name="node">The <see cref="XmlNode"/> to read from.</param>
        protected override void ReadContent(XmlNode node)
        {
            // The attribute names come from nameof, so renaming Encoding or Content also changes
            // which XML attribute is looked up, and existing catalog metadata would no longer
            // match. Keep the property names and the attribute names in step.
            Encoding = FindRequiredXmlNodeAttributeInnerXmlStringValue("Image", node, nameof(Encoding));
            // Content is read from the same "Image" element as Encoding. The two calls are
            // independent, so their order carries no dependency, but both attributes must be
            // present on that element.
            Content = FindRequiredXmlNodeAttributeInnerXmlStringValue("Image", node, nameof(Content));
        }

        #endregion Protected Methods
    }
}
