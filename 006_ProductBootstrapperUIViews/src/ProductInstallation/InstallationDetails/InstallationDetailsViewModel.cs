/*
 * Holds the installation details panel for one product: its name and description, one details view
 * model per use case of the active release, a lazily built individual components view model, the
 * current error message and the expander states. Instances come only from
 * CreateInstallationDetailsViewModel, which keeps one static instance and replaces it when a
 * different product is passed or after DeleteSingleton. The constructor subscribes to the shared
 * event source so that error or reset notices update ErrorMessage, then fills the product data and
 * child view models. When a child asks to deactivate a feature, this class scans all use case view
 * models and writes the matching active use cases and features into the event args.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Input;
using CommonNetLib.MvvmFramework.Commands;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Interfaces;
using InstallerBL.Application.Metadata.Catalogs.BaseClasses;
using InstallerBL.Application.Metadata.Catalogs.Product.UseCases;
using InstallerBL.Application.Metadata.Catalogs.Product.UseCases.Elements;
using InstallerBL.Interfaces;
using InstallerNetLib.Helpers;
using InstallerNetLib.Logging;
using ProductBootstrapperUI.Views.ProductInstallation.Events;
using ProductBootstrapperUI.Views.ProductInstallation.InstallationDetails.Classes;
using ProductBootstrapperUI.Views.ProductInstallation.InstallationDetails.Events;

namespace ProductBootstrapperUI.Views.ProductInstallation.InstallationDetails
{
    public class InstallationDetailsViewModel : BaseViewModel
    {
        #region Members

        /// <summary>
        /// Static instance returned by the factory; it lives until DeleteSingleton runs or a
        /// different product replaces it.
        /// </summary>
        private static InstallationDetailsViewModel _installationDetailsViewModel;
        private readonly IBootstrapperManager _bootstrapperManager;

        private readonly UseCaseProduct _product;
        private string _productName;
        private string _productDescription;
        private IndividualComponentsViewModel _individualComponentsViewModel;
        private string _errorMessage;
        private List<DetailsUseCaseViewModel> _detailsUseCaseViewModel;
        private bool _installationDetailsExpanded;
        private bool _productIsExpanded;
        private bool _individualComponentsIsExpanded;
        private string _installationDetailsExpandButtonImage;

        #endregion

        /// <summary>
        /// Private, so construction goes through the factory. Events are registered first, then
        /// product data is loaded. The button image comes next; it reads
        /// InstallationDetailsExpanded, which is still false, so the left arrow is chosen. Both
        /// expanders are opened last.
        /// </summary>
        private InstallationDetailsViewModel(IErrorManagerEvents errorManagerEvents, IBootstrapperManager bootstrapperManager, ProductInstallationEventSource eventSource, UseCaseProduct product) : base(errorManagerEvents)
        {
            // Inside a constructor GetCurrentMethod returns the constructor, so the logged method
            // name is .ctor.
            LogMessageConstructorBegin(MethodBase.GetCurrentMethod()?.Name);

            _bootstrapperManager = bootstrapperManager;
            EventSource = eventSource;
            _product = product;

            RegisterEvents();
            InitProduct();
            SetExpandInstallationDetailsButtonImage();
            InitExpanderState();
        }

        /// <summary>
        /// Handles only deactivation requests from a DetailsFeatureViewModel; activation requests
        /// and other sources leave e untouched. For example, if FindFeature in Vital mode finds a
        /// match in an active use case U, U is added to RelatedUseCases. Results are written into e
        /// rather than returned.
        /// </summary>
        private void OnBeginOptionalActivityStateChange(object sender, OptionalFeatureEventArgs e)
        {
            if (e.Source is DetailsFeatureViewModel sourceComponent)
            {
                if (e.IsActiveRequest == false)
                {
                    var useCases = new List<UseCase>();
                    var features = new List<Feature>();

                    if (DetailsUseCaseViewModels != null)
                    {
                        foreach (var caseViewModel in DetailsUseCaseViewModels)
                        {
                            var vital = caseViewModel.FindFeature(sourceComponent, FeatureSearchMode.Vital);
                            var optional = caseViewModel.FindFeature(sourceComponent, FeatureSearchMode.Optional);

                            // A vital match counts only if its use case is active, while an
                            // optional match counts only if that feature itself is active.
                            if (vital != null && caseViewModel.UseCase.IsActive)
                            {
                                useCases = ListHelper.AddToAccumulatedList(useCases, caseViewModel.UseCase);
                            }

                            if (optional != null && optional.Feature.IsActive)
                            {
                                features = ListHelper.AddToAccumulatedList(features, optional.Feature);
                            }
                        }
                    }

                    // Only non-empty lists are merged, so e's related lists stay as they were when
                    // nothing matched.
                    if (useCases.Count > 0)
                    {
                        e.AddRelatedUseCases(useCases);
                    }

                    if (features.Count > 0)
                    {
                        e.AddRelatedFeatures(features);
                    }
                }
            }
        }

        private void OnInstallationEvent(object sender, ProductInstallationEventArgs e)
        {
            // A reset clears the message to empty; any other notice copies its ErrorMessage, which
            // may be null.
            ErrorMessage = e.Reset ? string.Empty : e.ErrorMessage;
        }

        #region Accessors

        private ProductInstallationEventSource EventSource { get; }

        public string ProductName
        {
            get => _productName;

            set
            {
                _productName = value;
                OnPropertyChanged(nameof(ProductName));
            }
        }

        public bool ProductIsExpanded
        {
            get => _productIsExpanded;

            set
            {
                _productIsExpanded = value;
                OnPropertyChanged(nameof(ProductIsExpanded));
            }
        }

        public bool IndividualComponentsIsExpanded
        {
            get => _individualComponentsIsExpanded;

            set
            {
                _individualComponentsIsExpanded = value;
                OnPropertyChanged(nameof(IndividualComponentsIsExpanded));
            }
        }

        public string ProductDescription
        {
            get => _productDescription;

            set
            {
                _productDescription = value;
                OnPropertyChanged(nameof(ProductDescription));
            }
        }

        public string ErrorMessage
        {
            get => _errorMessage;
            set
            {
                _errorMessage = value;
                OnPropertyChanged(nameof(ErrorMessage));
            }
        }

        public string InstallationDetailsExpandButtonImage
        {
            get
            {
                return _installationDetailsExpandButtonImage;
            }

            set
            {
                _installationDetailsExpandButtonImage = value;
                OnPropertyChanged(nameof(InstallationDetailsExpandButtonImage));
            }
        }

        public bool InstallationDetailsExpanded
        {
            get
            {
                return _installationDetailsExpanded;
            }

            set
            {
                _installationDetailsExpanded = value;
                OnPropertyChanged(nameof(InstallationDetailsExpanded));
            }
        }

        public ICommand ToggleInstallationDetailsCommand
        {
            get
            {
                // A new DelegateCommand is built on every read, and its can-execute delegate
                // always returns true.
                ICommand toggleInstallationDetailsCommand = new DelegateCommand(OnButtonToggleInstallationDetails, () => true);
                return toggleInstallationDetailsCommand;
            }
        }

        /// <summary>
        /// Never null: it is created empty on first read and filled by CreateDetailsUseCases during
        /// construction.
        /// </summary>
        public List<DetailsUseCaseViewModel> DetailsUseCaseViewModels => _detailsUseCaseViewModel ??= new List<DetailsUseCaseViewModel>();

        /// <summary>
        /// Built on first read, which also subscribes this class to its BeginActivityStateChange.
        /// </summary>
        public IndividualComponentsViewModel IndividualComponentsViewModel => _individualComponentsViewModel ??= CreateIndividualComponentsViewModel();

        #endregion

        #region Methodes

        /// <summary>
        /// Returns the cached instance unless there is none or the cached one holds a product that
        /// compares unequal with !=; in those cases a new instance replaces it. When the cache is
        /// reused the other arguments are ignored, so an event source passed later is not
        /// subscribed.
        /// </summary>
        public static InstallationDetailsViewModel CreateInstallationDetailsViewModel(IErrorManagerEvents errorManagerEvents, IBootstrapperManager bootstrapperManager, ProductInstallationEventSource eventsSource, UseCaseProduct product)
        {
            if (_installationDetailsViewModel == null || product != _installationDetailsViewModel.FindProduct())
            {
                _installationDetailsViewModel = new InstallationDetailsViewModel(errorManagerEvents, bootstrapperManager, eventsSource, product);
            }

            return _installationDetailsViewModel;
        }

        private void InitExpanderState()
        {
            ProductIsExpanded = true;
            IndividualComponentsIsExpanded = true;
        }

        /// <summary>
        /// Makes the next factory call build a fresh instance.
        /// </summary>
        public static void DeleteSingleton()
        {
            _installationDetailsViewModel = null;
        }

        private UseCaseProduct FindProduct()
        {
            return _product;
        }

        private void InitProduct()
        {
            ProductDescription = _product.Description;
            ProductName = _product.DisplayName;
            // Reads ActiveRelease.UseCases.Items directly, so the product is expected to have an
            // active release with use cases.
            CreateDetailsUseCases(_product.ActiveRelease.UseCases.Items);
        }

        private void RegisterEvents()
        {
            // Without an event source, ErrorMessage changes only through its setter.
            if (EventSource != null)
            {
                EventSource.InstallationEvent += OnInstallationEvent;
            }
        }

        /// <summary>
        /// Walks the use case tree depth first and adds one view model per UniqueId. For example,
        /// roots A and C that both contain B give view models A, B and C in that order; the second
        /// B is skipped, but its children are still walked. A null list ends that branch.
        /// </summary>
        private void CreateDetailsUseCases(List<UseCase> useCases)
        {
            if (useCases != null)
            {
                foreach (var useCase in useCases)
                {
                    if (FindDetailsUseCaseViewModelByUniqueId(useCase.UniqueId) == null)
                    {
                        var detailsUseCase = CreateDetailsUseCase(useCase);
                        DetailsUseCaseViewModels?.Add(detailsUseCase);
                    }

                    CreateDetailsUseCases(useCase.UseCases);
                }
            }
        }

        /// <summary>
        /// Linear search by UniqueId that returns the first match or null.
        /// </summary>
        private DetailsUseCaseViewModel FindDetailsUseCaseViewModelByUniqueId(string useCaseUniqueId)
        {
            DetailsUseCaseViewModel useCaseViewModel = null;

            foreach (var caseViewModel in DetailsUseCaseViewModels)
            {
                if (caseViewModel.UniqueId == useCaseUniqueId)
                {
                    useCaseViewModel = caseViewModel;
                    break;
                }
            }

            return useCaseViewModel;
        }

        private DetailsUseCaseViewModel CreateDetailsUseCase(UseCase useCase)
        {
            var detailsUseCase = new DetailsUseCaseViewModel(ErrorManagerEvents, _bootstrapperManager, useCase);
            // Every details use case, nested ones included, routes its deactivation requests to
            // OnBeginOptionalActivityStateChange.
            detailsUseCase.BeginOptionalActivityStateChange += OnBeginOptionalActivityStateChange;
            return detailsUseCase;
        }

        private IndividualComponentsViewModel CreateIndividualComponentsViewModel()
        {
            // Null-conditional access lets a product without a release or use cases pass null on
            // to the components view model.
            var useCases = _product?.ActiveRelease?.UseCases;
            var individualComponentsViewModel = new IndividualComponentsViewModel(ErrorManagerEvents, _bootstrapperManager, useCases);
            individualComponentsViewModel.BeginActivityStateChange += OnBeginOptionalActivityStateChange;

            return individualComponentsViewModel;
        }

        /// <summary>
        /// Expanded shows the right arrow and collapsed shows the left arrow; the values are WPF
        /// pack URIs into the application's Resources folder.
        /// </summary>
        private void SetExpandInstallationDetailsButtonImage()
        {
            if (InstallationDetailsExpanded)
            {
                InstallationDetailsExpandButtonImage = "pack://application:,,,/Resources/arrow2_right_16.png";
            }
            else
            {
                InstallationDetailsExpandButtonImage = "pack://application:,,,/Resources/arrow2_left_16.png";
            }
        }

        /// <summary>
        /// Re-syncs the arrow image with the current expanded state.
        /// </summary>
        public virtual void Show()
        {
            SetExpandInstallationDetailsButtonImage();
        }

        /// <summary>
        /// Flips the panel state and then updates the arrow so the image follows the new state.
        /// </summary>
        private void OnButtonToggleInstallationDetails()
        {
            InstallationDetailsExpanded = !InstallationDetailsExpanded;
            SetExpandInstallationDetailsButtonImage();
        }

        /// <summary>
        /// Logs the instance's AObjectId at Info level with a class-and-method prefix built by
        /// ReflectHelper.
        /// </summary>
        private void LogMessageConstructorBegin(string methodName)
        {
            var methodInfo = GetClassMethodInfo(methodName);
            var message = $"Instantiating AObjectId = {this.AObjectId}";

            WixLogger.Info(methodInfo, message);
        }

        private string GetClassMethodInfo(string methodName)
        {
            var classType = GetType();

            return ReflectHelper.GetClassMethodInfo(classType, methodName);
        }

        #endregion
    }
}
