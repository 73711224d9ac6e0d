/*
 * Declares the controller around the WiX bootstrapper engine. It exposes bundle facts, the engine
 * state and the product and package lists, and offers detect, plan, apply, install, uninstall and
 * layout operations. Engine callbacks are republished as events. Each Register method for the
 * apply-complete, plan and products-detected events has a matching Unregister method, and
 * detect-complete handlers are added and removed through a Subscribe/Unsubscribe pair. Error
 * messages are routed to an endpoint through SubscribeToErrorMessages, alongside ResetErrors.
 */
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.Logger.EndPoint;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.Message;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Interfaces;
using InstallerBL.Application.Metadata.Catalogs;
using InstallerBL.Application.Metadata.Catalogs.BaseClasses;
using InstallerBL.Application.Metadata.Catalogs.Bootstrap.Interfaces;
using InstallerBL.Application.Metadata.Catalogs.Bootstrap.InstallationState;
using InstallerBL.Application.Metadata.Catalogs.Product.UseCases;
using InstallerBL.Application.Metadata.Packages;
using InstallerBL.Interfaces;
using InstallerBL.Interfaces.Bootstrapper;
using InstallerBL.Interfaces.Definitions;
using InstallerInterfacesNetLib.WindowsInstaller;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using System;
using System.Collections.Generic;

namespace InstallerBL.Application.Interfaces.Bootstrapper
{
    public interface IInstallerEngineController
    {
        /// <summary>
        /// Both getter and setter are in the contract, so cancellation can be flagged from outside
        /// the controller.
        /// </summary>
        bool ActionCanceled { get; set; }
        /// <summary>
        /// Read-only here; ChangeEngineState and SetActualEngineState are the declared ways to move
        /// the engine state.
        /// </summary>
        EngineState ActualEngineState { get; }
        string AppName { get; }
        long EstimatedSize { get; }
        string BundleManufacturer { get; }
        string InstallerSubFolder { get; }
        string InstallerCompactName { get; }
        string BundleProviderKey { get; }
        string BundleAboutUrl { get; }
        /// <summary>
        /// Products are use-case products, while Packages below are MSI packages;
        /// BuildProductInstallerList and the FindProductInstaller overloads map products to
        /// installers.
        /// </summary>
        List<UseCaseProduct> Products { get; }
        List<MsiPackage> Packages { get; }
        bool IsBundleInstalled { get; }
        bool IsAdminMode { get; }
        bool IsEmbeddedMode { get; }
        WixBundleAction BundleAction { get; }
        string Version { get; }
        WixBundleUILevel UiLevel { get; }
        string BundleName { get; }
        string BundleDisplayName { get; }
        string BundleVersion { get; }
        /// <summary>
        /// Has a setter next to the SetActiveProduct method, so there are two declared routes to
        /// the active product.
        /// </summary>
        UseCaseProduct ActiveProduct { get; set; }
        bool IsInstallerRunning { get; }
        /// <summary>
        /// Settable, while Quit takes its exit code as a separate argument.
        /// </summary>
        int FinalResult { get; set; }
        int ChangedPackagesCount { get; }
        IBootstrapperInstaller BootstrapperInstaller { get; }
        string WixBundleOriginalSourceFolder { get; }
        bool IsAnyProductInstalled { get; }
        bool DetectOngoing { get; }
        LaunchAction CommandAction { get; }
        IBootstrapperApplicationModel Model { get; }

        event EventHandler DetectComplete;
        event EventHandler ProductsDetected;
        event EventHandler<ApplyCompleteEventArgs> ApplyComplete;
        event EventHandler<PlanMsiFeatureEventArgs> PlanMsiFeature;
        event EventHandler<PlanPackageBeginEventArgs> PlanPackageBegin;
        event EventHandler<PlanCompleteEventArgs> PlanComplete;
        event EventHandler<UseCaseProduct> UninstallProductRequest;
        event EventHandler<ResolveSourceEventArgs> ResolveSource;
        event EventHandler<ErrorEventArgs> Error;


        bool IsActionOngoing();
        bool IsEngineIdle();
        void InitEngine();
        void Initialize();
        void ActionCompleted();
        bool IsEngineStarting();
        /// <summary>
        /// Returns the bool answer and delivers a version through the out parameter.
        /// </summary>
        bool IsUpgradeEmbeddedUninstall(out Version upgradeVersion);
        string[] GetCommandLineArgs();
        /// <summary>
        /// Install and Uninstall each come in a per-product form and a parameterless form, and all
        /// of them return a bool.
        /// </summary>
        bool Install(UseCaseProduct product);
        bool Uninstall(UseCaseProduct product);
        bool Uninstall();
        bool UninstallDeprecatedProductBootstrapper();
        void MarkAllComponentsAsToInstall(UseCaseProduct product, LaunchAction launchAction);
        void MarkAllComponentsAsUninstalled();
        void SetActiveProduct(UseCaseProduct product);
        bool EvaluateConditions();
        /// <summary>
        /// Unlike the parameterless overload, this one takes a catalog element and returns the
        /// reasons as a list of strings through the out parameter.
        /// </summary>
        bool EvaluateConditions(UseCaseCatalogElement catalogElement, out List<string> reasons);
        bool Install();
        bool Layout();
        void ApplyAction();
        void Detect();
        void InstallActions(LaunchAction launchAction);
        /// <summary>
        /// Returns a bool, so a requested state change can be reported as refused.
        /// </summary>
        bool ChangeEngineState(EngineState newState);
        void SetActualEngineState(LaunchAction launchAction);
        void PlanAction(LaunchAction launchAction);
        /// <summary>
        /// Overload of PlanAction that plans for a single use-case product instead of the whole
        /// bundle.
        /// </summary>
        void PlanAction(UseCaseProduct useCaseProduct, LaunchAction launchAction);
        void Quit(int exitCode);
        void RegisterApplyCompleteEvent();
        void UnregisterApplyCompleteEvent();
        void RegisterPlanEvents();
        void UnregisterPlanEvents();
        /// <summary>
        /// Has the same signature as IErrorSubscription.SubscribeToErrorMessages, which documents
        /// false as a locked request.
        /// </summary>
        bool SubscribeToErrorMessages(ErrorMessageEndpoint errorMessageEndPoint);
        void ResetErrors();
        void RegisterProductsDetectedEvent();
        void UnregisterProductsDetectedEvent();
        void CreateBootstrapperInstallRequestFile();
        List<UseCaseProduct> GetActiveUseCaseProducts();
        void BuildProductInstallerList();
        /// <summary>
        /// Looks up the installer either by product object or, in the next overload, by a unique id
        /// string; SearchProduct also takes an id and returns the same type.
        /// </summary>
        IProductInstaller FindProductInstaller(UseCaseProduct product);
        IProductInstaller FindProductInstaller(string productUniqueId);
        IProductInstaller SearchProduct(string productUniqueId);
        /// <summary>
        /// The ids of the active use cases of the given products, separated by ';'.
        /// </summary>
        string CreateInstalledUseCasesString(List<UseCaseProduct> products);
        /// <summary>
        /// SetLocationPath and ReadLocationPath tie a location path to a product unique id.
        /// </summary>
        void SetLocationPath(string productUniqueId, string locationPath);
        /// <summary>
        /// The flag states whether the download cache is kept after installation.
        /// </summary>
        void SetDownloadCachePath(string downloadCachePath, bool keepDownloadCacheAfterInstallation);
        string ReadLocationPath(string productUniqueId);
        bool DeserializeProducts(LaunchAction launchAction);
        /// <summary>
        /// Takes a handler for DetectCompleteEventArgs, whereas the DetectComplete event above uses
        /// plain EventArgs.
        /// </summary>
        void SubscribeToDetectComplete(EventHandler<DetectCompleteEventArgs> onDetectComplete);
        void UnsubscribeToDetectComplete(EventHandler<DetectCompleteEventArgs> onDetectComplete);
    }
}
