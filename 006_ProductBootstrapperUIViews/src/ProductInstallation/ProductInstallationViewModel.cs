/*
 * Drives the product installation screen and the child view models for location, use cases, the
 * use-case tree, components, language packs and installation details. The constructor builds the
 * children in dependency order, so that the event source, the use-case list and the details view
 * model exist before the children that receive them. Open restores the product and shows every
 * child. Leaving a use-case tab serializes that tab's data. Close serializes the product only if
 * installation was requested since the last Open. A catalog update from the model rebuilds the
 * use-case, tree and language-pack view models, but they reuse the existing use-case list.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.ComponentModel;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Interfaces;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Model;
using InstallerBL.Application.Common.Definitions;
using InstallerBL.Application.Metadata.Catalogs.BaseClasses;
using InstallerBL.Application.Metadata.Catalogs.Product.UseCases;
using InstallerBL.Application.Metadata.Events;
using ProductBootstrapperUI.Views.ProductInstallation.InstallationDetails;
using ProductBootstrapperUI.Views.ProductInstallation.Components;
using ProductBootstrapperUI.Views.ProductInstallation.LanguagePacks;
using ProductBootstrapperUI.Views.ProductInstallation.InstallationLocation;
using ProductBootstrapperUI.Views.ProductInstallation.UseCases;
using ProductBootstrapperUI.Views.ProductInstallation.UseCasesTree;
using ProductBootstrapperUI.Views.ProductInstallation.Events;
using InstallerBL.Interfaces;
using InstallerNetLib.Helpers;
using InstallerNetLib.Logging;
using CommonNetLib.MvvmFramework.Commands;

namespace ProductBootstrapperUI.Views.ProductInstallation
{
    public class ProductInstallationViewModel : BaseViewModel
    {
        #region PRIVATE MEMBERS

        private readonly IBootstrapperManager _bootstrapperManager;
        private readonly InstallActions _installAction;
        private ICommand _tabControlSelectionChanged;

        private BootstrapperApplicationModel _bootstrapperModel;
        private InstallationDetailsViewModel _installationDetailsViewModel;
        private InstallerLocationViewModel _installerLocationViewModel;
        private UseCasesViewModel _useCasesViewModel;
        private UseCasesTreeViewModel _useCasesTreeViewModel;
        private List<UseCaseViewModel> _useCaseViewModels;
        private LanguagePacksViewModel _languagePacksViewModel;
        private ComponentsViewModel _componentsViewModel;
        /// <summary>
        /// Set only by OnInstallationRequested and cleared by Open; Close uses it to decide whether
        /// to serialize.
        /// </summary>
        private bool _serializeUseCaseProduct;

        #endregion
        #region EVENTS

        public event EventHandler InstallationStarting;

        #endregion
        #region CONSTRUCTOR

        public ProductInstallationViewModel(IErrorManagerEvents errorManagerEvents,
            IBootstrapperManager bootstrapperManager, UseCaseProduct useCaseProduct, InstallActions installAction,
            ILanguageManager languageManager) : base(errorManagerEvents)
        {
            LogMessageProductInstallationConstructorCalled(MethodBase.GetCurrentMethod()?.Name);

            UseCaseProduct = useCaseProduct;
            _bootstrapperManager = bootstrapperManager;
            _installAction = installAction;
            LanguageManager = languageManager;
            // The cast yields null for any other model type; then no catalog-update handler is
            // attached.
            _bootstrapperModel = bootstrapperManager.Model as BootstrapperApplicationModel;
            // RegisterModelEvents removes the handler before adding it, so repeated calls never
            // leave two subscriptions on the same model.
            RegisterModelEvents();

            // Must be created before any child view model, because each child takes this shared
            // instance.
            EventSource = CreateEventSource();

            CreateInstallerLocationViewModel();
            // Must run before the use-case and tree view models are built, since they copy the
            // UseCaseViewModels reference. If the order were swapped, they would hold the empty
            // list made by the getter, not the one assigned here.
            CreateUseCaseViewModels();
            // Placed after the use-case list is built and before the first child that takes
            // InstallationDetailsViewModel; that property builds its instance lazily and hands the
            // same one to every later child.
            InstallationDetailsViewModel.DeleteSingleton();
            CreateUseCasesViewModel();
            CreateUseCasesTreeViewModel();
            CreateComponentsViewModel();
            CreateLanguagePacksViewModel();

            // Validation request for setting the language pack button      
            _installerLocationViewModel.RequestLanguageValidation = _languagePacksViewModel.RequestLanguageValidation;
        }

        #endregion
        #region PUBLIC PROPERTIES

        /// <summary>
        /// A new command is built on every read; each calls Open. CloseCommand below does the same
        /// with Close.
        /// </summary>
        public ICommand OpenCommand => new DelegateCommand(Open);
        public ICommand CloseCommand => new DelegateCommand(Close);
        /// <summary>
        /// Created once and cached; the predicate always returns true, so the command can always
        /// execute. The view's SelectionChanged handler calls Execute on it.
        /// </summary>
        public ICommand TabControlSelectionChanged => _tabControlSelectionChanged ??
                                                      (_tabControlSelectionChanged =
                                                          new DelegateCommand<SelectionChangedEventArgs>(
                                                              OnTabControlSelectionChanged, e => true));
        #endregion

        #region PRIVATE PROPERTIES

        private UseCaseProduct UseCaseProduct { get; }
        private ILanguageManager LanguageManager { get; }
        private ProductInstallationEventSource EventSource { get; }

        #endregion
        #region PUBLIC PROPERTIES

        /// <summary>
        /// The first read calls CreateDetailsViewModel and caches the result; the field is never
        /// reset, so the instance is built at most once per view model.
        /// </summary>
        public InstallationDetailsViewModel InstallationDetailsViewModel =>
            _installationDetailsViewModel ??
            (_installationDetailsViewModel = CreateDetailsViewModel());

        public LanguagePacksViewModel LanguagePacksViewModel
        {
            get => _languagePacksViewModel;
            set
            {
                _languagePacksViewModel = value;
                OnPropertyChanged("LanguagePacksViewModel");
            }
        }

        public InstallerLocationViewModel InstallerLocationViewModel
        {
            get => _installerLocationViewModel;
            set
            {
                _installerLocationViewModel = value;
                OnPropertyChanged("InstallerLocationViewModel");
            }
        }

        public List<UseCaseViewModel> UseCaseViewModels
        {
            // Never returns null: the first read stores an empty list without raising
            // PropertyChanged.
            get => _useCaseViewModels ?? (_useCaseViewModels = new List<UseCaseViewModel>());
            set
            {
                _useCaseViewModels = value;
                OnPropertyChanged("UseCaseViewModels");
            }
        }

        public UseCasesViewModel UseCasesViewModel
        {
            get => _useCasesViewModel;
            set
            {
                _useCasesViewModel = value;
                OnPropertyChanged("UseCasesViewModel");
            }
        }

        public UseCasesTreeViewModel UseCasesTreeViewModel
        {
            get => _useCasesTreeViewModel;
            set
            {
                _useCasesTreeViewModel = value;
                OnPropertyChanged("UseCasesTreeViewModel");
            }
        }

        public ComponentsViewModel ComponentsViewModel
        {
            get => _componentsViewModel;
            set
            {
                _componentsViewModel = value;
                OnPropertyChanged("ComponentsViewModel");
            }
        }

        #endregion
        #region PUBLIC METHODS

        /// <summary>
        /// Example: Open clears the flag, then installation is requested and the flag becomes true,
        /// so Close serializes. With Open followed by Close and no installation request, nothing is
        /// written here.
        /// </summary>
        private void Close()
        {
            if (_serializeUseCaseProduct)
            {
                UseCaseProduct?.Serialize();
            }
        }

        /// <summary>
        /// The flag is cleared before the restore, so a Close after this Open will not serialize
        /// unless installation is requested again.
        /// </summary>
        private void Open()
        {
            _serializeUseCaseProduct = false;
            UseCaseProduct?.Restore();
            ShowViewModels();
        }

        #region CONTROL HANDLING
        public void OnClosing(CancelEventArgs args)
        {

        }
        #endregion

        #endregion
        #region PRIVATE METHODS

        #region EVENT HANDLING

        /// <summary>
        /// Only the first removed item is inspected. The very first selection has no removed items
        /// and does nothing. Tabs whose control's DataContext is neither use-case view model are
        /// ignored.
        /// </summary>
        private void OnTabControlSelectionChanged(SelectionChangedEventArgs args)
        {
            if (args.RemovedItems.Count > 0)
            {
                if (args.RemovedItems[0] is TabItem removedTabItem)
                {
                    if (removedTabItem.Content is UserControl removedUserControl)
                    {
                        if (removedUserControl.DataContext is UseCasesViewModel removedUseCasesViewModel)
                        {
                            // Save the changed data into the UseCaseProduct entity
                            removedUseCasesViewModel.Serialize();
                        }
                        else if (removedUserControl.DataContext is UseCasesTreeViewModel
                            removedUseCasesTreeViewModel)
                        {
                            // Save the changed data into the UseCaseProduct entity
                            removedUseCasesTreeViewModel.Serialize();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets the serialize flag, updates the product, then re-raises the location view model's
        /// event as InstallationStarting, with this view model as sender and empty arguments.
        /// </summary>
        private void OnInstallationRequested(object sender, EventArgs e)
        {
            _serializeUseCaseProduct = true;
            UseCaseProduct.ModifyActiveToInstalled();
            InstallationStarting?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Ignored unless the sender is a BootstrapperApplicationModel. The components and location
        /// view models are not rebuilt, and the new use-case and tree view models reuse the
        /// existing UseCaseViewModels list.
        /// </summary>
        private void OnCatalogUpdated(object sender, UpdateTypeEventArgs e)
        {
            if (sender is BootstrapperApplicationModel catalog)
            {
                LogMessageOnCatalogUpdated(MethodBase.GetCurrentMethod()?.Name);

                // The stored model is replaced before RegisterModelEvents, which unsubscribes and
                // then resubscribes on whatever _bootstrapperModel now holds.
                _bootstrapperModel = catalog;

                RegisterModelEvents();

                CreateUseCasesViewModel();
                CreateUseCasesTreeViewModel();
                CreateLanguagePacksViewModel();
            }
        }

        #endregion

        #region CREATING VIEWMODELS

        /// <summary>
        /// Calls Show on each child: the location view model first and again last, and every
        /// use-case view model in list order.
        /// </summary>
        private void ShowViewModels()
        {
            // UI user controls for product selection window
            InstallerLocationViewModel.Show();
            if (UseCaseViewModels != null)
            {
                foreach (var useCaseViewModel in UseCaseViewModels)
                {
                    useCaseViewModel.Show();
                }
            }
            UseCasesViewModel?.Show();
            UseCasesTreeViewModel?.Show();
            ComponentsViewModel?.Show();
            LanguagePacksViewModel?.Show();
            InstallerLocationViewModel?.Show();
        }

        /// <summary>
        /// Builds a fresh list from the active release's use-case tree and assigns it through the
        /// property, raising PropertyChanged.
        /// </summary>
        private void CreateUseCaseViewModels()
        {
            var useCaseViewModels = new List<UseCaseViewModel>();

            CreateUseCases(UseCaseProduct.ActiveRelease.UseCaseTree.UseCases, ref useCaseViewModels);

            UseCaseViewModels = useCaseViewModels;
        }

        /// <summary>
        /// Adds a use case only when the ref's entity is a UseCase and IsAvailable returns true.
        /// Example: refs for an available use case, a non-UseCase entity and an unavailable use
        /// case produce a one-item list. Each item builds its children before it is added, and
        /// catalog order is kept.
        /// </summary>
        private void CreateUseCases(List<UseCaseRef> useCases, ref List<UseCaseViewModel> useCaseViewModels)
        {
            foreach (var useCaseRef in useCases)
            {
                if (useCaseRef.ComponentEntity is UseCase useCase)
                {
                    if (useCase.IsAvailable())
                    {
                        var useCaseViewModel = new UseCaseViewModel(ErrorManagerEvents, _bootstrapperModel, useCase,
                            UseCaseProduct?.ActiveRelease,
                            useCaseRef.Visible);
                        useCaseViewModel.CreateChildren();
                        useCaseViewModels.Add(useCaseViewModel);
                    }
                }
            }
        }

        /// <summary>
        /// With no product, the current UseCasesViewModel is left unchanged;
        /// CreateUseCasesTreeViewModel below behaves the same.
        /// </summary>
        private void CreateUseCasesViewModel()
        {
            if (UseCaseProduct != null)
            {
                UseCasesViewModel = CreateUseCasesViewModel(UseCaseProduct);
            }
        }

        private void CreateUseCasesTreeViewModel()
        {
            if (UseCaseProduct != null)
            {
                UseCasesTreeViewModel = CreateUseCasesTreeViewModel(UseCaseProduct);
            }
        }

        /// <summary>
        /// Always created; it shares the manager, event source, product and the single details view
        /// model.
        /// </summary>
        private void CreateComponentsViewModel()
        {
            var componentsViewModel = new ComponentsViewModel(ErrorManagerEvents, _bootstrapperManager, EventSource,
                UseCaseProduct, InstallationDetailsViewModel);
            ComponentsViewModel = componentsViewModel;
        }

        /// <summary>
        /// Always created, and rebuilt on each catalog update; its RequestLanguageValidation is
        /// wired to the location view model only in the constructor.
        /// </summary>
        private void CreateLanguagePacksViewModel()
        {
            var languagePacksViewModel = new LanguagePacksViewModel(ErrorManagerEvents, EventSource, UseCaseProduct,
                LanguageManager, InstallationDetailsViewModel);
            LanguagePacksViewModel = languagePacksViewModel;
        }

        /// <summary>
        /// Called only from the lazy InstallationDetailsViewModel getter.
        /// </summary>
        private InstallationDetailsViewModel CreateDetailsViewModel()
        {
            return InstallationDetailsViewModel.CreateInstallationDetailsViewModel(ErrorManagerEvents,
                _bootstrapperManager, EventSource, UseCaseProduct);
        }

        private ProductInstallationEventSource CreateEventSource()
        {
            return new ProductInstallationEventSource();
        }

        #endregion

        #region EVENT SUBSCRIPTION

        /// <summary>
        /// Removing the handler first keeps this idempotent on the same model.
        /// </summary>
        private void RegisterModelEvents()
        {
            UnregisterModelEvents();

            if (_bootstrapperModel != null)
            {
                _bootstrapperModel.ProductCatalogUpdated += OnCatalogUpdated;
            }
        }

        private void UnregisterModelEvents()
        {
            if (_bootstrapperModel != null)
            {
                _bootstrapperModel.ProductCatalogUpdated -= OnCatalogUpdated;
            }
        }

        #endregion


        #region CREATING VIEWMODELS

        /// <summary>
        /// Writes the field directly, so no PropertyChanged is raised. The InstallationStarting
        /// subscription is what sets the serialize flag and forwards the start of installation.
        /// </summary>
        private void CreateInstallerLocationViewModel()
        {
            _installerLocationViewModel = new InstallerLocationViewModel(ErrorManagerEvents, _bootstrapperManager,
                EventSource, UseCaseProduct, _installAction);
            _installerLocationViewModel.InstallationStarting += OnInstallationRequested;
        }

        /// <summary>
        /// Both this view model and the tree view model below receive the same list instance, so
        /// both see the same use-case items.
        /// </summary>
        private UseCasesViewModel CreateUseCasesViewModel(UseCaseProduct useCaseProduct)
        {
            return new UseCasesViewModel(ErrorManagerEvents, EventSource, useCaseProduct, InstallationDetailsViewModel)
            {
                UseCaseViewModels = UseCaseViewModels
            };
        }

        private UseCasesTreeViewModel CreateUseCasesTreeViewModel(UseCaseProduct useCaseProduct)
        {
            return new UseCasesTreeViewModel(ErrorManagerEvents, EventSource, useCaseProduct, InstallationDetailsViewModel)
            {
                UseCaseViewModels = UseCaseViewModels
            };
        }


        #endregion

        #region LOGGING

        /// <summary>
        /// Writes a debug entry tagged with class and method info; {this} is formatted through
        /// ToString.
        /// </summary>
        private void LogMessageProductInstallationConstructorCalled(string methodName)
        {
            WixLogger.Debug(GetClassMethodInfo(methodName),
                $@"***** Instantiated ProductInstallationViewModel: {this}");
        }

        private void LogMessageOnCatalogUpdated(string methodName)
        {
            WixLogger.Debug(GetClassMethodInfo(methodName), $@"Catalog updated: {this}");
        }

        /// <summary>
        /// Builds the class-and-method tag from this instance's runtime type.
        /// </summary>
        private string GetClassMethodInfo(string methodName)
        {
            return ReflectHelper.GetClassMethodInfo(GetType(), methodName);
        }

        #endregion

        #endregion
    }
}
