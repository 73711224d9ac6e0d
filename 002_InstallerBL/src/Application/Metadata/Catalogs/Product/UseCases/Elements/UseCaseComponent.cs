/*
 * Base for selectable packages and features. It keeps an active flag that notifies listeners on
 * change and reads a title, a description and optional msi references from the node. It also walks
 * up the parent chain to the owning Packages element. Install and Uninstall only flip the flag
 * here, and Package extends them to its features.
 */
using System.Xml;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Interfaces;
using InstallerBL.Application.Metadata.Catalogs.BaseClasses;
using InstallerBL.Application.Metadata.Catalogs.Bootstrap.Setups;
using InstallerBL.Application.Metadata.Interfaces;
using InstallerNetLib.Definitions;

namespace InstallerBL.Application.Metadata.Catalogs.Product.UseCases.Elements
{
    /// <summary>
    /// Package or feature of a product release: what a use case installs.
    /// </summary>
    public class UseCaseComponent : StdCatalogElement
    {
        private bool _isActive;

        public UseCaseComponent(IErrorManagerEvents errorManagerEvents, BaseViewModel parent, IMediaReader mediaReader)
            : base(errorManagerEvents, parent, mediaReader)
        {
        }

        public string Title { get; set; }

        public string Description { get; set; }

        public MsiReferences MsiReferences { get; set; }

        public override bool IsActive
        {
            get { return _isActive; }
            set
            {
                // Notifications go out only on a real change; TotalInstalledSize is raised too
                // because the installed size depends on activity.
                if (_isActive != value)
                {
                    _isActive = value;
                    OnPropertyChanged();
                    OnPropertyChanged("TotalInstalledSize");
                }
            }
        }

        public virtual void Install()
        {
            IsActive = true;
        }

        public virtual void Uninstall()
        {
            IsActive = false;
        }

        public bool SetComponentState(ComponentState componentState, ComponentStateMode mode)
        {
            return SetInternalProperties(componentState, mode);
        }

        /// <summary>
        /// Available unless the catalog or a product setup hides it.
        /// </summary>
        public bool IsAvailable()
        {
            // A null Visible counts as available; only an explicit false hides the component.
            return Visible ?? true;
        }

        /// <summary>
        /// The Packages element this component belongs to.
        /// </summary>
        protected Packages FindPackages()
        {
            BaseViewModel element = Parent;
            // Climbs parents until it reaches a Packages element; a component outside any Packages
            // gets null.
            while (element != null && !(element is Packages))
            {
                element = element.Parent;
            }

            return element as Packages;
        }

        protected override void ReadContent(XmlNode node)
        {
            base.ReadContent(node);
            // Title falls back to DisplayName when no title label is read.
            Title = ReadLabel(node, InstallerConstants.InstallerCatalogMsiTitleTagname) ?? DisplayName;
            Description = ReadLabel(node, InstallerConstants.InstallerCatalogDescriptionTagname);
            XmlNode referencesNode = node.SelectSingleNode(InstallerConstants.InstallerCatalogMsiReferencesTagname);
            // Without a references child, MsiReferences keeps whatever it held before, such as the
            // instance the Package constructor creates; with one, a new instance replaces it.
            if (referencesNode != null)
            {
                MsiReferences = new MsiReferences(ErrorManagerEvents, this, MediaReader);
                MsiReferences.Read(referencesNode);
            }
        }
    }
}
