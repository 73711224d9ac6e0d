/*
 * Holds the state of the flat use-case page: the product, the shared event source and the details
 * view model given at construction, and a list of use-case view models assigned afterwards.
 * Serialize writes the product's current state back.
 */
using System.Collections.Generic;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Interfaces;
using InstallerBL.Application.Metadata.Catalogs.BaseClasses;
using InstallerBL.Application.Metadata.Catalogs.Product.UseCases;
using ProductBootstrapperUI.Views.ProductInstallation.Events;
using ProductBootstrapperUI.Views.ProductInstallation.InstallationDetails;

namespace ProductBootstrapperUI.Views.ProductInstallation.UseCases
{
    public class UseCasesViewModel : BaseViewModel
    {

        #region PRIVATE MEMBERS
        private readonly UseCaseProduct _useCaseProduct;
        /// <summary>
        /// Null until assigned. The parent sets it in an object initializer and shares the same
        /// list with the tree view model.
        /// </summary>
        private List<UseCaseViewModel> _useCaseViewModels;
        #endregion

        #region CONSTRUCTOR

        public UseCasesViewModel(IErrorManagerEvents errorManagerEvents, ProductInstallationEventSource eventSource, UseCaseProduct useCaseProduct,
            InstallationDetailsViewModel installationDetailsViewModel) : base(errorManagerEvents)
        {
            EventSource = eventSource;
            _useCaseProduct = useCaseProduct;
            InstallationDetailsViewModel = installationDetailsViewModel;
        }

        #endregion

        #region PRIVATE PROPERTIES

        private ProductInstallationEventSource EventSource { get; }

        #endregion

        #region PUBLIC PROPERTIES

        public InstallationDetailsViewModel InstallationDetailsViewModel { get; }

        public List<UseCaseViewModel> UseCaseViewModels
        {
            get => _useCaseViewModels;
            set
            {
                _useCaseViewModels = value;
                OnPropertyChanged("UseCaseViewModels");
            }
        }

        #endregion

        #region PUBLIC METHODS
        
        /// <summary>
        /// Does nothing here; it is virtual so a derived view model can react when the page is
        /// shown.
        /// </summary>
        public virtual void Show()
        {
        }

        /// <summary>
        /// Does nothing when there is no product. The parent calls this when the user leaves this
        /// tab.
        /// </summary>
        public void Serialize()
        {
            _useCaseProduct?.Serialize();
        }

        #endregion

    }
}
