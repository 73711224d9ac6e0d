/*
 * Declares the central bootstrapper manager, which also inherits the dispatcher helper's
 * SafeExecutionSync methods. It exposes bundle facts, the engine state, the active product, the
 * command-line controller and the application dispatcher, and republishes engine events for
 * planning, caching, execution, progress and apply. Prepare takes an error message endpoint and
 * Process runs the work, and both return success. Several event groups are switched by Register
 * methods that take a bool, while plan events use a Register/Unregister pair.
 */
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.Logger.EndPoint;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.Message;
using InstallerBL.Application.Common.Definitions;
using InstallerBL.Application.Common.Helpers;
using InstallerBL.Application.Metadata.Catalogs.Bootstrap.Interfaces;
using InstallerBL.Application.Metadata.Catalogs.BaseClasses;
using InstallerBL.Application.Metadata.Catalogs.Product.UseCases;
using InstallerBL.Application.Metadata.Packages;
using InstallerBL.Interfaces.Bootstrapper;
using InstallerBL.Interfaces.Definitions;
using InstallerBL.Interfaces.Events;
using InstallerInterfacesNetLib.WindowsInstaller;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using System;
using System.Collections.Generic;

namespace InstallerBL.Interfaces
{
    /// <summary>
    /// Inheriting IDispatcherHelper puts the SafeExecutionSync overloads on every manager
    /// implementation.
    /// </summary>
    public interface IBootstrapperManager : IDispatcherHelper
    {
        IBootstrapperInstaller BootstrapperInstaller { get; }
        IPersistenceManager PersistenceManager { get; }
        LaunchAction LaunchAction { get; }
        bool IsAdminMode { get; }
        bool IsInstallerAction { get; }
        bool IsProductActive(UseCaseProduct useCaseProduct);
        int FinalResult { get; }
        string SelectedProductUid { get; }
        WixBundleUILevel UiLevel { get; }
        bool IsInstallerRunning { get; }
        string BundleName { get; }
        string BundleDisplayName { get; }
        string BundleManufacturer { get; }
        string BundleVersion { get; }
        List<MsiPackage> Packages { get; }
        /// <summary>
        /// Has a setter alongside the SetActiveProduct method below.
        /// </summary>
        UseCaseProduct ActiveProduct { get; set; }
        string ActiveProductName { get; }
        bool IsBundleInstalled { get; }
        int ChangedPackagesCount { get; }
        bool IsAnyProductInstalled { get; }
        ApplicationDispatcher ApplicationDispatcher { get; }
        IInstallerCommandlineController CommandlineController { get; }
        bool DetectOngoing { get; }
        EngineState ActualEngineState { get; }
        InstallerBL.Application.Bootstrapper.ProductBootstrapper.Interfaces.IBootstrapperApplicationModel Model { get; }

        event EventHandler ProductsDetected;
        event EventHandler<ApplyBeginEventArgs> ApplyBegin;
        event EventHandler<ApplyCompleteEventArgs> ApplyComplete;
        event EventHandler<PlanCompleteEventArgs> PlanComplete;
        event EventHandler<ExecuteMsiMessageEventArgs> ExecuteMsiMessage;
        event EventHandler<ExecutePackageBeginEventArgs> ExecutePackageBegin;
        event EventHandler<ExecutePackageCompleteEventArgs> ExecutePackageComplete;
        event EventHandler<CacheAcquireProgressEventArgs> CacheAcquireProgress;
        event EventHandler<CacheAcquireCompleteEventArgs> CacheAcquireComplete;
        event EventHandler<CacheCompleteEventArgs> CacheComplete;
        event EventHandler<ExecuteProgressEventArgs> ExecuteProgress;
        event EventHandler<ProgressEventArgs> Progress;
        event EventHandler<UseCaseProduct> UninstallProductRequest;
        event EventHandler<NotifyUserEventArgs> NotifyUserEvent;

        
        /// <summary>
        /// Takes a flag for waiting on the result, yet returns nothing; the same holds for
        /// UninstallProduct.
        /// </summary>
        void InstallProduct(UseCaseProduct product, bool waitForResult);
        void UninstallProduct(UseCaseProduct product, bool waitForResult);
	    void MarkAllComponentsAsToInstall(UseCaseProduct product, LaunchAction launchAction);
        void SetActiveProduct(UseCaseProduct product);
        /// <summary>
        /// Has the same signature as IInstallerMediaController.OnProductSetupInformationArrival: a
        /// file path in, a bool out.
        /// </summary>
        bool ProductSetupInformationArrival(string pathAndFilename);
        IProductInstaller SearchProduct(string productUniqueId);
        /// <summary>
        /// One bool parameter covers both directions here and in the next three methods, unlike the
        /// RegisterPlanEvents/UnregisterPlanEvents pair.
        /// </summary>
        void RegisterCacheEvents(bool register);
        void RegisterExecutePackageEvents(bool register);
        void RegisterApplyCompleteEvent(bool register);
        void RegisterApplyBeginEvent(bool register);
        bool Uninstall();
        void Detect();
        void Initialize(LaunchAction launchAction);
        /// <summary>
        /// Takes the launch action, as Initialize above does.
        /// </summary>
        void InitializeInstallerEngineController(LaunchAction launchAction);
        /// <summary>
        /// Parsing and executing the command line are declared as two separate calls.
        /// </summary>
        void ParseCommandLine();
        void ExecuteCommandLine();
        bool UninstallDeprecatedProductBootstrapper();
        void ProcessNonInstallerActions();
        void NotifyUser(string message, NotifyUserMode mode);

        /// <summary>
        /// Takes the endpoint for error messages and returns success as a bool.
        /// </summary>
        bool Prepare(ErrorMessageEndpoint errorMessageEndpoint);
        bool Process();
        bool EvaluateConditions();
        bool EvaluateConditions(UseCaseCatalogElement catalogElement, out List<string> reasons);
        void ActionCompleted();
        bool IsEngineStarting();
        void InvokeShutdown();
	    void Quit();

        /// <summary>
        /// Takes both the cancel flag and a high-level error code.
        /// </summary>
        void CancelAction(bool isActionToBeCanceled, InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.HighLevelErrors.EHighLevelError highLevelErrorCode);
        void ResetErrorManager();
        void InstallActions(LaunchAction launchAction);
        void RegisterPlanEvents();
        void UnregisterPlanEvents();
        void RegisterExecuteMsiMessageEvent(bool register);
        /// <summary>
        /// No matching unregister method is declared in this interface.
        /// </summary>
        void RegisterProductsDetectedEvent();
        void SetLocationPath(string productUniqueId, string locationPath);
        void SetDownloadCachePath(string downloadCachePath, bool keepDownloadCacheAfterInstallation);
        string ReadLocationPath(string productUniqueId);

        void SubscribeToDetectComplete(EventHandler<DetectCompleteEventArgs> onDetectComplete);
        void UnsubscribeToDetectComplete(EventHandler<DetectCompleteEventArgs> onDetectComplete);
        void UpdateProductLists();
        /// <summary>
        /// Returns a bool and delivers a version through the out parameter, matching
        /// IInstallerEngineController.IsUpgradeEmbeddedUninstall.
        /// </summary>
        bool IsUpgradeEmbeddedUninstall(out Version upgradeVersion);
    }
}
