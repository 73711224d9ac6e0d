/*
 * Moves the engine through its states and relays wrapper and model events to its own listeners.
 * InitEngine sets Starting, and the first completed detect turns it to Ready. ChangeEngineState or
 * SetActualEngineState then set an action state, and ActionCompleted returns it to Ready. Product
 * installers are created lazily, one per catalog product, after each detect and before each lookup
 * by product or id. The products, packages and bundle data exposed here are read from the model or
 * the wrapper on every access rather than stored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.Logger.EndPoint;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Installer.Bootstrapper;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Installer.Product;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Interfaces;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Model;
using InstallerBL.Application.Common.Helpers;
using InstallerBL.Application.Interfaces;
using InstallerBL.Application.Interfaces.Bootstrapper;
using InstallerBL.Application.Metadata.Catalogs.BaseClasses;
using InstallerBL.Application.Metadata.Catalogs.Product.UseCases;
using InstallerBL.Application.Metadata.Interfaces;
using InstallerBL.Application.Metadata.Packages;
using InstallerBL.Interfaces;
using InstallerBL.Interfaces.Bootstrapper;
using InstallerBL.Interfaces.Definitions;
using InstallerInterfacesNetLib.WindowsInstaller;
using InstallerNetLib.CustomActions;
using InstallerNetLib.Definitions;
using InstallerNetLib.Helpers;
using InstallerNetLib.Logging;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

namespace InstallerBL.Application.Bootstrapper.ProductBootstrapper.Controllers.Engine
{
    /// <summary>
    /// Owns the Burn cycle for the bootstrapper: the application model does detect, plan and apply,
    /// this class keeps the engine state, the product installers and the bundle workflows.
    /// </summary>
    public class InstallerEngineController : IInstallerEngineController
    {
        /// <summary>
        /// One installer per catalog product, matched with the == operator on UseCaseProduct;
        /// BuildProductInstallerList only adds to it, so installers for products that left the
        /// catalog stay.
        /// </summary>
        private readonly List<IProductInstaller> _productInstallers = new List<IProductInstaller>();
        /// <summary>
        /// Created on the first read of BootstrapperInstaller, which passes this controller and
        /// MediaReader in.
        /// </summary>
        private IBootstrapperInstaller _bootstrapperInstaller;
        /// <summary>
        /// Gates ProductsDetected in OnModelDetectComplete; DetectComplete is raised regardless of
        /// it.
        /// </summary>
        private bool _productsDetectedRegistered;
        /// <summary>
        /// Version of the last related bundle reported with an Upgrade relation; null until one is
        /// seen.
        /// </summary>
        private Version _upgradeVersion;

        public InstallerEngineController(IBootstrapperApplicationRoot bootstrapperApplicationRoot, IErrorManager errorManager,
            IInstallEngineWrapper installEngineWrapper, ApplicationDispatcher applicationDispatcher,
            IInstallerMediaController installerMediaController, IPersistenceManager persistenceManager,
            IBootstrapperMetaReader bootstrapperMetaReader, IMediaReader mediaReader)
        {
            ErrorManager = errorManager;
            InstallEngineWrapper = installEngineWrapper;
            PersistenceManager = persistenceManager;
            MediaReader = mediaReader;
            // Must follow the assignments above: CreateBootstrapperApplicationModel reads
            // ErrorManager, InstallEngineWrapper and PersistenceManager, which would still be null
            // before them.
            Model = CreateBootstrapperApplicationModel(applicationDispatcher, installerMediaController);
            // Subscribed here and never removed, so each detect the model completes runs
            // OnModelDetectComplete.
            Model.DetectComplete += OnModelDetectComplete;
        }

        private IErrorManager ErrorManager { get; }
        private IInstallEngineWrapper InstallEngineWrapper { get; }
        private IPersistenceManager PersistenceManager { get; }
        private IMediaReader MediaReader { get; }
        public IBootstrapperApplicationModel Model { get; }

        public bool ActionCanceled { get; set; }
        public EngineState ActualEngineState { get; private set; }
        public string AppName => BundleName;
        /// <summary>
        /// Recomputed on every read as the sum of TotalInstalledSize over active products; 0 when
        /// none is active.
        /// </summary>
        public long EstimatedSize => GetActiveUseCaseProducts().Sum(p => p.TotalInstalledSize());
        public string BundleManufacturer => Model.BundleManufacturer;
        public string InstallerSubFolder => Model.ReadBurnVariable(InstallerVariables.WixInstallerSubFolder);
        public string InstallerCompactName => Model.ReadBurnVariable(InstallerVariables.WixInstallerCompactName);
        public string BundleProviderKey => Model.BundleProviderKey;
        public string BundleAboutUrl => Model.BundleAboutUrl;
        /// <summary>
        /// A new empty list when the model has no product catalog, so items added to that list are
        /// lost.
        /// </summary>
        public List<UseCaseProduct> Products => Model.ProductCatalog?.Products ?? new List<UseCaseProduct>();
        public List<MsiPackage> Packages => Model.BundlePackages;
        public bool IsBundleInstalled => Model.IsBundleInstalled;
        public bool IsAdminMode => InstallEngineWrapper.IsAdminMode;
        public bool IsEmbeddedMode => InstallEngineWrapper.IsEmbeddedMode;
        public WixBundleAction BundleAction => InstallEngineWrapper.BundleAction;
        public string Version => BundleVersion;
        public WixBundleUILevel UiLevel => InstallEngineWrapper.UiLevel;
        public string BundleName => Model.BundleName;
        public string BundleDisplayName => Model.BundleDisplayName;
        public string BundleVersion => Model.BundleVersion;

        public UseCaseProduct ActiveProduct
        {
            get => Model.ActiveProduct;
            set => Model.ActiveProduct = value;
        }

        public bool IsInstallerRunning => IsActionOngoing();

        public int FinalResult
        {
            get => Model.FinalResult;
            set => Model.FinalResult = value;
        }

        public int ChangedPackagesCount => Model.ChangedPackagesCount;

        public IBootstrapperInstaller BootstrapperInstaller =>
            _bootstrapperInstaller ?? (_bootstrapperInstaller = new BootstrapperInstaller(ErrorManager.ErrorManagerEvents, this, MediaReader));

        public string WixBundleOriginalSourceFolder => Model.OriginalSourceFolder;
        public bool IsAnyProductInstalled => Products.Any(p => p.Installed);
        public bool DetectOngoing { get; private set; }
        public LaunchAction CommandAction => InstallEngineWrapper.CommandAction;

        public event EventHandler DetectComplete;
        public event EventHandler ProductsDetected;
        public event EventHandler<ApplyCompleteEventArgs> ApplyComplete;
        public event EventHandler<PlanMsiFeatureEventArgs> PlanMsiFeature;
        public event EventHandler<PlanPackageBeginEventArgs> PlanPackageBegin;
        public event EventHandler<PlanCompleteEventArgs> PlanComplete;
        public event EventHandler<UseCaseProduct> UninstallProductRequest;
        public event EventHandler<ResolveSourceEventArgs> ResolveSource;
        public event EventHandler<ErrorEventArgs> Error;

        /// <summary>
        /// Called from the constructor, so an override runs before a derived class's constructor
        /// body and sees only the properties this class has already set.
        /// </summary>
        protected virtual IBootstrapperApplicationModel CreateBootstrapperApplicationModel(ApplicationDispatcher applicationDispatcher,
            IInstallerMediaController installerMediaController)
        {
            return new BootstrapperApplicationModel(ErrorManager.ErrorManagerEvents, InstallEngineWrapper, applicationDispatcher,
                installerMediaController, PersistenceManager);
        }

        /// <summary>
        /// Compares underlying enum values: every state at or above Installing counts as ongoing,
        /// so Starting and Ready must have smaller values for IsEngineIdle to treat them as idle.
        /// </summary>
        public bool IsActionOngoing() => ActualEngineState >= EngineState.Installing;

        public bool IsEngineIdle() => !IsActionOngoing();

        public bool IsEngineStarting() => ActualEngineState == EngineState.Starting;

        public void InitEngine()
        {
            // Starting lasts until OnModelDetectComplete turns it to Ready after the first
            // completed detect.
            ActualEngineState = EngineState.Starting;
            InstallEngineWrapper.Init();
            // Removing before adding keeps a single subscription when InitEngine runs more than
            // once; removing an absent handler does nothing.
            InstallEngineWrapper.ResolveSource -= OnResolveSource;
            InstallEngineWrapper.ResolveSource += OnResolveSource;
            InstallEngineWrapper.Error -= OnError;
            InstallEngineWrapper.Error += OnError;
        }

        public void Initialize()
        {
            BootstrapperInstaller.Initialize();
        }

        /// <summary>
        /// Sets Ready with no check of the current state.
        /// </summary>
        public void ActionCompleted()
        {
            ActualEngineState = EngineState.Ready;
        }

        /// <summary>
        /// An uninstall that Burn starts for a related bundle's upgrade; the version is that of the
        /// newer bundle seen during detect.
        /// </summary>
        public bool IsUpgradeEmbeddedUninstall(out Version upgradeVersion)
        {
            // Assigned whether or not the method returns true; null if detect saw no upgrade
            // bundle.
            upgradeVersion = _upgradeVersion;
            return CommandAction == LaunchAction.Uninstall && InstallEngineWrapper.Command.Relation == RelationType.Upgrade;
        }

        public string[] GetCommandLineArgs() => InstallEngineWrapper.GetCommandLineArgs();

        /// <summary>
        /// False when no installer exists for the product; FindProductInstaller first builds
        /// installers for any new catalog products.
        /// </summary>
        public bool Install(UseCaseProduct product) => FindProductInstaller(product)?.ExecuteInstall() ?? false;

        public bool Uninstall(UseCaseProduct product) => FindProductInstaller(product)?.ExecuteUninstall() ?? false;

        public bool Uninstall() => BootstrapperInstaller.Uninstall();

        public bool UninstallDeprecatedProductBootstrapper()
        {
            // The flag is set on the model before the uninstall runs, and the result code goes to
            // FinalResult whether the uninstall succeeds or not.
            Model.UninstallingDeprecatedProductBootstrapper = true;
            var result = BootstrapperInstaller.UninstallDeprecatedProductBootstrapper(out var resultCode);
            FinalResult = resultCode;
            return result;
        }

        public void MarkAllComponentsAsToInstall(UseCaseProduct product, LaunchAction launchAction)
        {
            FindProductInstaller(product)?.MarkAllComponentsAsToInstall(launchAction);
        }

        public void MarkAllComponentsAsUninstalled() => BootstrapperInstaller.MarkAllComponentsAsUninstalled();

        public void SetActiveProduct(UseCaseProduct product) => ActiveProduct = product;

        public bool EvaluateConditions() => Model.EvaluateConditions();

        public bool EvaluateConditions(UseCaseCatalogElement catalogElement, out List<string> reasons) =>
            Model.EvaluateConditions(catalogElement, out reasons);

        public bool Install() => BootstrapperInstaller.Install();

        public bool Layout() => BootstrapperInstaller.Layout();

        public void ApplyAction() => Model.ApplyAction();

        public void Detect()
        {
            // Cleared by OnModelDetectComplete; the handler swap below keeps one
            // DetectRelatedBundle subscription across repeated detects.
            DetectOngoing = true;
            InstallEngineWrapper.DetectRelatedBundle -= OnDetectRelatedBundle;
            InstallEngineWrapper.DetectRelatedBundle += OnDetectRelatedBundle;
            Model.Detect();
        }

        public void InstallActions(LaunchAction launchAction) => Model.InstallActions(launchAction);

        /// <summary>
        /// Only an idle engine takes a new action; Ready is always accepted.
        /// </summary>
        public bool ChangeEngineState(EngineState newState)
        {
            // Ready is accepted even during an action. From Installing, a request for Modifying is
            // refused and the state stays Installing. The log line is built after the assignment,
            // so a move from Ready to Installing logs "Installing -> Installing: True".
            var accepted = newState == EngineState.Ready || IsEngineIdle();
            if (accepted)
            {
                ActualEngineState = newState;
            }

            WixLogger.Info($"{GetType().Name}::{nameof(ChangeEngineState)}", $"{ActualEngineState} -> {newState}: {accepted}");
            return accepted;
        }

        /// <summary>
        /// Unlike ChangeEngineState there is no idle check; launch actions other than these four
        /// leave the state as it is.
        /// </summary>
        public void SetActualEngineState(LaunchAction launchAction)
        {
            switch (launchAction)
            {
                case LaunchAction.Install:
                    ActualEngineState = EngineState.Installing;
                    break;
                case LaunchAction.Modify:
                    ActualEngineState = EngineState.Modifying;
                    break;
                case LaunchAction.Uninstall:
                    ActualEngineState = EngineState.Uninstalling;
                    break;
                case LaunchAction.Layout:
                    ActualEngineState = EngineState.Layouting;
                    break;
            }
        }

        public void PlanAction(LaunchAction launchAction) => Model.PlanAction(launchAction);

        public void PlanAction(UseCaseProduct useCaseProduct, LaunchAction launchAction) => Model.PlanAction(useCaseProduct, launchAction);

        public void Quit(int exitCode)
        {
            // Stored before the wrapper quits so that FinalResult holds the exit code.
            FinalResult = exitCode;
            InstallEngineWrapper.Quit(exitCode);
        }

        public void RegisterApplyCompleteEvent()
        {
            UnregisterApplyCompleteEvent();
            InstallEngineWrapper.SubscribeToApplyComplete(OnApplyComplete);
        }

        public void UnregisterApplyCompleteEvent() => InstallEngineWrapper.UnsubscribeToApplyComplete(OnApplyComplete);

        public void RegisterPlanEvents()
        {
            // For the two += events, removal in UnregisterPlanEvents first keeps a single
            // subscription across repeated calls.
            UnregisterPlanEvents();
            InstallEngineWrapper.PlanMsiFeature += OnPlanMsiFeature;
            InstallEngineWrapper.PlanPackageBegin += OnPlanPackageBegin;
            InstallEngineWrapper.SubscribeToPlanComplete(OnPlanComplete);
        }

        public void UnregisterPlanEvents()
        {
            InstallEngineWrapper.PlanMsiFeature -= OnPlanMsiFeature;
            InstallEngineWrapper.PlanPackageBegin -= OnPlanPackageBegin;
            InstallEngineWrapper.UnsubscribeToPlanComplete(OnPlanComplete);
        }

        public bool SubscribeToErrorMessages(ErrorMessageEndpoint errorMessageEndPoint) =>
            ErrorManager.ErrorSubscription.SubscribeToErrorMessages(errorMessageEndPoint);

        public void ResetErrors()
        {
            ErrorManager.ErrorSubscription.Reset();
            ErrorManager.Reset();
        }

        /// <summary>
        /// Only sets the flag read by OnModelDetectComplete; nothing is raised at this point.
        /// </summary>
        public void RegisterProductsDetectedEvent() => _productsDetectedRegistered = true;

        public void UnregisterProductsDetectedEvent() => _productsDetectedRegistered = false;

        public void CreateBootstrapperInstallRequestFile()
        {
            // The file name is derived from InstallerCompactName, and the installed use cases
            // string covers only active use cases of active products.
            var fileName = new CustomActionsHelper().GetBootstrapperRequestFileName(InstallerCompactName);
            new RequestFileSerializer().CreateInstallRequestFile(fileName, BundleProviderKey, BundleProviderKey, BundleManufacturer,
                BundleAboutUrl, BundleDisplayName, BundleDisplayName, InstallerSubFolder, BundleVersion, string.Empty, EstimatedSize,
                CreateInstalledUseCasesString(GetActiveUseCaseProducts()), InstallerCompactName, BundleVersion);
        }

        public List<UseCaseProduct> GetActiveUseCaseProducts() => Products.Where(p => p.IsActive).ToList();

        public void BuildProductInstallerList()
        {
            foreach (var product in Products)
            {
                // Skips products that already have an installer, so repeated calls add installers
                // only for products new to the catalog; with n products a call makes up to n×n
                // comparisons.
                if (_productInstallers.All(i => i.UseCaseProduct != product))
                {
                    var productInstaller = new ProductInstaller(ErrorManager.ErrorManagerEvents, BootstrapperInstaller, this, product);
                    // Forwards the installer's request with this controller as sender, keeping the
                    // product from the installer's event args.
                    productInstaller.UninstallProductRequest += (sender, e) => UninstallProductRequest?.Invoke(this, e);
                    _productInstallers.Add(productInstaller);
                }
            }
        }

        public IProductInstaller FindProductInstaller(UseCaseProduct product)
        {
            // Rebuilds first so that a product added to the catalog since the last detect still
            // gets an installer; null when the product is not in the catalog.
            BuildProductInstallerList();
            return _productInstallers.Find(i => i.UseCaseProduct == product);
        }

        public IProductInstaller FindProductInstaller(string productUniqueId)
        {
            BuildProductInstallerList();
            // Ids are compared with == rather than the case-insensitive comparison
            // SearchUseCaseProduct uses; null when no installer has the id.
            return _productInstallers.Find(i => i.ProductUniqueId == productUniqueId);
        }

        public IProductInstaller SearchProduct(string productUniqueId) => FindProductInstaller(productUniqueId);

        public string CreateInstalledUseCasesString(List<UseCaseProduct> products) =>
            string.Join(";", products.SelectMany(p => p.UseCases ?? new List<UseCase>()).Where(u => u.IsActive).Select(u => u.UniqueId));

        public void SetLocationPath(string productUniqueId, string locationPath) => Model.SetLocationPath(productUniqueId, locationPath);

        public void SetDownloadCachePath(string downloadCachePath, bool keepDownloadCacheAfterInstallation) =>
            Model.SetDownloadCachePath(downloadCachePath, keepDownloadCacheAfterInstallation);

        public string ReadLocationPath(string productUniqueId) => Model.ReadLocationPath(productUniqueId);

        /// <summary>
        /// Restores every product's stored state (its defaults where none is stored); false when a
        /// restore failed. For an uninstall, each installed product's components are then switched
        /// off for the plan.
        /// </summary>
        public bool DeserializeProducts(LaunchAction launchAction)
        {
            var result = true;
            foreach (var product in Products)
            {
                // &= does not short-circuit, so every product is restored even after a failure:
                // with three products whose second restore fails, the result is false but the
                // third is still restored.
                result &= product.Restore();
                if (launchAction == LaunchAction.Uninstall && product.Installed)
                {
                    // Only installed products are switched off, through FindProductInstaller,
                    // which builds any missing installer first.
                    FindProductInstaller(product).MarkAllComponentsAsToUninstall();
                }
            }

            WixLogger.Info($"{GetType().Name}::{nameof(DeserializeProducts)}", $"{launchAction}: {result}");
            return result;
        }

        public void SubscribeToDetectComplete(EventHandler<DetectCompleteEventArgs> onDetectComplete) =>
            InstallEngineWrapper.SubscribeToDetectComplete(onDetectComplete);

        public void UnsubscribeToDetectComplete(EventHandler<DetectCompleteEventArgs> onDetectComplete) =>
            InstallEngineWrapper.UnsubscribeToDetectComplete(onDetectComplete);

        private void OnModelDetectComplete(object sender, EventArgs e)
        {
            DetectOngoing = false;
            // Only a detect completing while the state is Starting moves it to Ready; a detect in
            // any other state leaves the state unchanged.
            if (IsEngineStarting())
            {
                ActualEngineState = EngineState.Ready;
            }

            // Installers are built before DetectComplete is raised so its handlers can look
            // products up; ProductsDetected follows DetectComplete, and only while registered.
            BuildProductInstallerList();
            DetectComplete?.Invoke(this, e);
            if (_productsDetectedRegistered)
            {
                ProductsDetected?.Invoke(this, e);
            }
        }

        private void OnDetectRelatedBundle(object sender, DetectRelatedBundleEventArgs e)
        {
            // Other relation types are ignored; when several upgrade bundles are reported, the
            // last one's version is kept.
            if (e.RelationType == RelationType.Upgrade)
            {
                _upgradeVersion = e.Version;
            }
        }

        /// <summary>
        /// These relays pass the wrapper's sender on, unlike the installer relay in
        /// BuildProductInstallerList, which sends this controller.
        /// </summary>
        private void OnResolveSource(object sender, ResolveSourceEventArgs e) => ResolveSource?.Invoke(sender, e);

        private void OnError(object sender, ErrorEventArgs e) => Error?.Invoke(sender, e);

        private void OnPlanMsiFeature(object sender, PlanMsiFeatureEventArgs e) => PlanMsiFeature?.Invoke(sender, e);

        private void OnPlanPackageBegin(object sender, PlanPackageBeginEventArgs e) => PlanPackageBegin?.Invoke(sender, e);

        private void OnPlanComplete(object sender, PlanCompleteEventArgs e) => PlanComplete?.Invoke(sender, e);

        private void OnApplyComplete(object sender, ApplyCompleteEventArgs e)
        {
            // FinalResult takes the apply status before ApplyComplete is raised, so its handlers
            // can already read it there.
            FinalResult = e.Status;
            ApplyComplete?.Invoke(sender, e);
        }
    }
}
