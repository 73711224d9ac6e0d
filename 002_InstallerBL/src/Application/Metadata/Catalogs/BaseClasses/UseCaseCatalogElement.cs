using System.Collections.Generic;
using System.Xml;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Interfaces;
using InstallerBL.Application.Common.Culture;
using InstallerBL.Application.Metadata.Catalogs.Bootstrap.Setups;
using InstallerBL.Application.Metadata.Catalogs.Common;
using InstallerBL.Application.Metadata.Catalogs.Conditions;
using InstallerBL.Application.Metadata.Catalogs.Product.UseCases;
using InstallerBL.Application.Metadata.Interfaces;
using InstallerNetLib.Definitions;

namespace InstallerBL.Application.Metadata.Catalogs.BaseClasses
{
    /// <summary>
    /// Catalog element with a uniqueID: its state while connecting and restoring, its visibility
    /// and the state given by a product setup file.
    /// </summary>
    public class UseCaseCatalogElement : PayloadElement
    {
        private bool _restoringActive;
        private bool? _visible;

        public UseCaseCatalogElement(IErrorManagerEvents errorManagerEvents, BaseViewModel parent, IMediaReader mediaReader)
            : base(errorManagerEvents, parent, mediaReader)
        {
        }

        public string UniqueId { get; set; }

        public CatalogElementState State { get; set; }

        public ComponentState ComponentState { get; set; } = new ComponentState();

        public bool InternalUpdate { get; private set; }

        public bool RestoringActive
        {
            get { return _restoringActive; }
            set
            {
                if (_restoringActive != value)
                {
                    _restoringActive = value;
                    OnRestoringActiveChanged();
                }
            }
        }

        /// <summary>
        /// Null while neither the catalog nor a product setup decides.
        /// </summary>
        public bool? Visible
        {
            get { return _visible; }
            set
            {
                _visible = value;
                OnPropertyChanged();
            }
        }

        public void SetInternalUpdate(bool internalUpdate)
        {
            InternalUpdate = internalUpdate;
        }

        /// <summary>
        /// Asks the product this element belongs to.
        /// </summary>
        public virtual bool IsProductInstalled()
        {
            BaseViewModel element = Parent;
            while (element != null && !(element is UseCaseProduct))
            {
                element = element.Parent;
            }

            return element is UseCaseProduct product && product.IsProductInstalled();
        }

        /// <summary>
        /// Keeps the state a product setup gives for this element and applies its visibility.
        /// </summary>
        protected virtual bool SetInternalProperties(ComponentState componentState, ComponentStateMode mode)
        {
            var result = false;
            if (componentState != null)
            {
                ComponentState = componentState;
                if (componentState.Visible != null)
                {
                    Visible = componentState.Visible;
                }

                result = true;
            }

            return result;
        }

        protected virtual void OnRestoringActiveChanged()
        {
        }

        public T FindElementInList<T>(List<T> list, string uniqueId) where T : UseCaseCatalogElement
        {
            return list?.Find(element => element.UniqueId == uniqueId);
        }

        /// <summary>
        /// Reads the required uniqueID, the optional Visible attribute and the DisplayName labels.
        /// </summary>
        protected override void ReadContent(XmlNode node)
        {
            UniqueId = FindRequiredXmlNodeAttributeInnerXmlStringValue(GetType().Name, node, "uniqueID");
            if (FindXmlNodeAttributeInnerXmlStringValue(node, nameof(Visible), out _))
            {
                Visible = FindXmlNodeAttributeBoolValue(UniqueId, node, nameof(Visible), true);
            }

            DisplayName = ReadLabel(node, InstallerConstants.InstallerCatalogDisplayNameTagname) ?? DisplayName;
        }

        /// <summary>
        /// Returns the label of the current UI culture of the named child, or null without that child.
        /// </summary>
        protected string ReadLabel(XmlNode node, string childName)
        {
            string result = null;
            XmlNode labelsNode = node.SelectSingleNode(childName);
            if (labelsNode != null)
            {
                var labels = new Labels(ErrorManagerEvents, this, MediaReader);
                labels.Read(labelsNode);
                result = labels.FindLabel(CurrentUiCulture.CurrentThreadUiCulture);
            }

            return result;
        }
    }
}
