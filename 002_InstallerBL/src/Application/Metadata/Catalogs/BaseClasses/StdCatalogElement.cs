using System.Collections.Generic;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Interfaces;
using InstallerBL.Application.Metadata.Catalogs.Bootstrap.Setups;
using InstallerBL.Application.Metadata.Interfaces;

namespace InstallerBL.Application.Metadata.Catalogs.BaseClasses
{
    /// <summary>
    /// Element a user can install: product, use case, package or feature.
    /// </summary>
    public class StdCatalogElement : UseCaseCatalogElement
    {
        private bool _installed;

        public StdCatalogElement(IErrorManagerEvents errorManagerEvents, BaseViewModel parent, IMediaReader mediaReader)
            : base(errorManagerEvents, parent, mediaReader)
        {
        }

        public bool Installed
        {
            get { return _installed; }
            set
            {
                if (_installed != value)
                {
                    _installed = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Activity of the element; the product setup sets it from Preselected.
        /// </summary>
        public virtual bool IsActive { get; set; }

        /// <summary>
        /// Preselected from a product setup decides the activity in the activity mode.
        /// </summary>
        protected override bool SetInternalProperties(ComponentState componentState, ComponentStateMode mode)
        {
            var result = base.SetInternalProperties(componentState, mode);
            if (result && mode == ComponentStateMode.Activity && componentState.Preselected != null)
            {
                IsActive = componentState.Preselected.Value;
            }

            return result;
        }

        /// <summary>
        /// Adds the elements whose UniqueId is not yet in the list.
        /// </summary>
        public void AddRangeOfElementToDistinctList<T>(List<T> list, List<T> elements) where T : UseCaseCatalogElement
        {
            if (list != null && elements != null)
            {
                foreach (T element in elements)
                {
                    if (FindElementInList(list, element.UniqueId) == null)
                    {
                        list.Add(element);
                    }
                }
            }
        }
    }
}
