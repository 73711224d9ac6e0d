/*
 * Wraps the WiX Burn engine wrapper for a bootstrapper UI. It exposes bundle metadata read from
 * Burn string variables and from the media controller, runs the detect, plan and apply steps, and
 * keeps package and feature states in step with what the engine reports. Detect registers
 * handlers, and the engine's per-package and per-feature callbacks write states into
 * BundlePackages. When detection finishes, the handlers are removed, those states are copied into
 * InitialBundlePackages as a baseline for ChangedPackagesCount, and DetectComplete is raised.
 * PlanAction records the action and pushes the active product's install folder into a Burn
 * variable before planning. ApplyAction subscribes apply handlers and applies using the window
 * handle set by SetWindowHandle.
 */
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.LowLevelErrors;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Interfaces;
using InstallerBL.Application.Common;
using InstallerBL.Application.Common.Helpers;
using InstallerBL.Application.Interfaces;
using InstallerBL.Application.Metadata.Catalogs;
using InstallerBL.Application.Metadata.Catalogs.Actions;
using InstallerBL.Application.Metadata.Catalogs.BaseClasses;
using InstallerBL.Application.Metadata.Catalogs.Conditions;
using InstallerBL.Application.Metadata.Catalogs.Product.UseCases;
using InstallerBL.Application.Metadata.Events;
using InstallerBL.Application.Metadata.Packages;
using InstallerBL.Interfaces;
using InstallerBL.Properties;
using InstallerNetLib.Definitions;
using InstallerNetLib.Helpers;
using InstallerNetLib.Logging;
using InstallerInterfacesNetLib.WindowsInstaller;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Security.AccessControl;
using System.Windows;
using System.Windows.Interop;
using static InstallerNetLib.Logging.WixLogger;

namespace InstallerBL.Application.Bootstrapper.ProductBootstrapper.Model
{
    /// <summary>
    /// Callers must keep the order Detect, then PlanAction, then ApplyAction. ApplyAction only uses
    /// the action that PlanAction stored in _lastAction. Package states are meaningful only after
    /// the detect callbacks have filled them in.
    /// </summary>
    public class BootstrapperApplicationModel : IBootstrapperApplicationModel
    {
        /// <summary>
        /// Used to run ConnectPackages and feature-state updates through SafeExecutionSync. When it
        /// is null, those steps are skipped and an error event is raised instead.
        /// </summary>
        private readonly ApplicationDispatcher _applicationDispatcher;
        private readonly IInstallerMediaController _installerMediaController;
        /// <summary>
        /// Window handle passed to the engine's Apply call. It stays IntPtr.Zero until
        /// SetWindowHandle is called.
        /// </summary>
        private IntPtr _hwnd;
        /// <summary>
        /// Written by OnDetectBegin from the WixBundleInstalled variable and by
        /// OnExistingBundleDetected from a version comparison. ValidateBundleInstallation can also
        /// set it to true from a registry lookup. Only the two detect handlers can set it back to
        /// false.
        /// </summary>
        private bool _isBundleInstalled;
        /// <summary>
        /// Set by PlanAction before planning; read by ApplyAction for logging and exposed through
        /// LastAction.
        /// </summary>
        private LaunchAction _lastAction;

        public BootstrapperApplicationModel(IErrorManagerEvents errorManagerEvents, IInstallEngineWrapper installEngineWrapper,
            ApplicationDispatcher applicationDispatcher, IInstallerMediaController installerMediaController,
            IPersistenceManager persistenceManager)
        {
            ErrorManagerEvents = errorManagerEvents;
            InstallEngineWrapper = installEngineWrapper;
            _applicationDispatcher = applicationDispatcher;
            _installerMediaController = installerMediaController;
            // The manager is kept only as IProductPersistenceManager. The as cast gives null for
            // any other implementation, and the location-path and download-cache methods call it
            // directly.
            PersistenceManager = persistenceManager as IProductPersistenceManager;
            _hwnd = IntPtr.Zero;
        }

        /// <summary>
        /// Raised once detection is done and the baseline package states have been synced. If
        /// nobody subscribes, an error event is raised instead.
        /// </summary>
        public event EventHandler DetectComplete;
        /// <summary>
        /// Raised by the parameterless EvaluateConditions when at least one bundle condition
        /// evaluates to false.
        /// </summary>
        public event EventHandler ConditionEvaluationFailed;
        public event EventHandler<UpdateTypeEventArgs> ProductCatalogUpdated;

        private IErrorManagerEvents ErrorManagerEvents { get; }
        private IProductPersistenceManager PersistenceManager { get; }
        private IInstallEngineWrapper InstallEngineWrapper { get; set; }
        public int FinalResult { get; set; }
        
        /// <summary>
        /// Working list that the detect callbacks write into. InitialBundlePackages is the baseline
        /// that SyncInitialPackagesState overwrites after detection.
        /// </summary>
        public List<MsiPackage> BundlePackages => _installerMediaController.BundlePackages;
        public List<MsiPackage> InitialBundlePackages => _installerMediaController.InitialBundlePackages;
        public int PackagesCount => BundlePackages.Count;
        /// <summary>
        /// Reads the variable straight from the wrapper. Unlike ReadBurnVariable, this has no null
        /// fallback.
        /// </summary>
        public string BundleName => InstallEngineWrapper.GetBurnVariable(InstallerVariables.WixBundleNameVariableName);
        public string BundleDisplayName => _installerMediaController.BundleDisplayName;
        public string OriginalSourceFolder => InstallEngineWrapper.OriginalSourceFolder;

        public string WixBundleLayoutDirectory
        {
            get => InstallEngineWrapper.WixBundleLayoutDirectory;
            set => InstallEngineWrapper.WixBundleLayoutDirectory = value;
        }

        public string BundleVersion => _installerMediaController.BundleVersion;

        /// <summary>
        /// Returns an empty string when the provider-key variable is not set.
        /// ValidateBundleInstallation compares this value against registry subkey names.
        /// </summary>
        public string BundleProviderKey
        {
            get
            {
                var bundleProviderKey = string.Empty;
                var stringVariables = InstallEngineWrapper.StringVariables;
                if (stringVariables.Contains(InstallerVariables.WixBundleProviderKeyVariableName))
                {
                    bundleProviderKey = stringVariables[InstallerVariables.WixBundleProviderKeyVariableName];
                }

                return bundleProviderKey;
            }
        }

        public string BundleAboutUrl
        {
            get
            {
                // Starts from the default in the resources and is replaced only when the bundle
                // defines its own about-URL variable.
                var bundleAboutUrl = Resources.AboutUrl;
                var stringVariables = InstallEngineWrapper.StringVariables;
                if (stringVariables.Contains(InstallerVariables.WixBundleAboutUrlVariableName))
                {
                    bundleAboutUrl = stringVariables[InstallerVariables.WixBundleAboutUrlVariableName];
                }

                return bundleAboutUrl;
            }
        }

        public string BundleManufacturer
        {
            get
            {
                // Empty string when the manufacturer variable is absent, so the property never
                // returns null from a missing lookup.
                var bundleManufacturer = string.Empty;
                var stringVariables = InstallEngineWrapper.StringVariables;
                if (stringVariables.Contains(InstallerVariables.WixBundleManufacturerVariableName))
                {
                    bundleManufacturer = stringVariables[InstallerVariables.WixBundleManufacturerVariableName];
                }

                return bundleManufacturer;
            }
        }

        /// <summary>
        /// Null-safe read: gives an empty string when there is no wrapper or when the wrapper
        /// returns null.
        /// </summary>
        public string ReadBurnVariable(string variableName)
        {
            return InstallEngineWrapper?.GetBurnVariable(variableName) ?? string.Empty;
        }

        /// <summary>
        /// While the cached flag is false, each read tries the registry again. Once the flag is
        /// true, this getter keeps returning true.
        /// </summary>
        public bool IsBundleInstalled
        {
            get
            {
                ValidateBundleInstallation();
                return _isBundleInstalled;
            }
        }

        public string BundleDescription
        {
            get
            {
                var description = string.Empty;
                var stringVariables = InstallEngineWrapper.StringVariables;
                // The description comes from the bundle tag variable. It is an empty string when
                // that variable is absent.
                if (stringVariables.Contains(InstallerVariables.WixBundleTagVariableName))
                {
                    description = stringVariables[InstallerVariables.WixBundleTagVariableName];
                }

                return description;
            }
        }
        /// <summary>
        /// Counts packages whose current state differs from the state recorded at detection. For
        /// example, if package A was Absent at detection and is now Present while B is unchanged,
        /// the result is 1. The result is 0 when there is no baseline list.
        /// </summary>
        public int ChangedPackagesCount
        {
            get
            {
                var changedPackages = 0;
                if (InitialBundlePackages != null)
                {
                    foreach (var currentPackage in BundlePackages)
                    {
                        // Matches the baseline entry by package Id.
                        var initialPackage = BundlePackageHelper.FindPackage(InitialBundlePackages, currentPackage.Id);

                        if (currentPackage.State != initialPackage.State)
                        {
                            changedPackages++;
                        }
                    }
                }

                return changedPackages;
            }
        }

        public ProductCatalogDocument ProductCatalog => _installerMediaController.ProductCatalog;
        public InstallerCatalogDocument InstallerCatalog => _installerMediaController.InstallerCatalog;
        public UseCaseProduct ActiveProduct { get; set; }

        public LaunchAction LastAction => _lastAction;

        public List<BalCondition> BundleConditions { get; set; }

        public bool UninstallingDeprecatedProductBootstrapper { get; set; }

        protected virtual void OnProductCatalogUpdated(UpdateTypeEventArgs e)
        {
            ProductCatalogUpdated?.Invoke(this, e);
        }

        /// <summary>
        /// Logs first, then notifies. A missing subscriber is reported through the error manager
        /// rather than silently ignored.
        /// </summary>
        protected virtual void OnDetectComplete()
        {
            LogMessageDetectComplete(MethodBase.GetCurrentMethod()?.Name);

            if (DetectComplete != null)
                DetectComplete(this, EventArgs.Empty);
            else
                InvokeDetectCompleteNotHandledErrorEvent(MethodBase.GetCurrentMethod()?.Name);
        }

        protected virtual void OnConditionEvaluationFailed()
        {
            ConditionEvaluationFailed?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Evaluates every bundle condition supplied by the media controller and does not stop at
        /// the first failure. Each failing condition's message is localized to the current UI
        /// culture and appended on a new line, so two failures give "A\nB". Returns true when there
        /// are no conditions.
        /// </summary>
        public bool EvaluateConditions()
        {
            bool result = true;
            string message = string.Empty;
            // Refreshes the public BundleConditions list on each call. A null controller leaves it
            // null, and the result is true.
            BundleConditions = _installerMediaController?.BundleConditions;
            if (BundleConditions != null)
            {
                foreach (var condition in BundleConditions)
                {
                    var conditionOk = InstallEngineWrapper.EvaluateCondition(condition.Condition);
                    if (!conditionOk)
                    {
                        result = false;

                        var translatedMessage = _installerMediaController?.GetLocalizedString(condition.Message, InstallerBL.Application.Common.Culture.CurrentUiCulture.CurrentThreadUiCulture);
                        // The check is on the text gathered so far. The first non-empty message
                        // starts it, and later ones are added after a newline.
                        if (!string.IsNullOrEmpty(message))
                        {
                            message = message + "\n" + translatedMessage;
                        }
                        else
                        {
                            message = translatedMessage;
                        }
                    }
                }
            }
            if (!result)
            {
                OnConditionEvaluationFailed();
            }
            return result;
        }
        
        /// <summary>
        /// Picks the condition set based on the element's runtime type; for ProductRelease it uses
        /// the conditions in the release header. For an unsupported type, or when there is no
        /// engine, the result stays true after any error event. reasons is always a new, non-null
        /// list.
        /// </summary>
        public bool EvaluateConditions(UseCaseCatalogElement catalogElement, out List<string> reasons)
        {
            var result = true;

            IInstallEngineWrapper engine = InstallEngineWrapper;

            reasons = new List<string>();

            if (engine != null)
            {
                if (catalogElement is UseCase)
                {
                    var usecase = (UseCase) catalogElement;
                    result = Result(reasons, usecase.Conditions, engine);
                }
                else if (catalogElement is ProductRelease)
                {
                    var usecase = (ProductRelease) catalogElement;
                    result = Result(reasons, usecase.Header.Conditions, engine);
                }
                else if (catalogElement is UseCaseProduct)
                {
                    var usecase = (UseCaseProduct) catalogElement;
                    result = Result(reasons, usecase.Conditions, engine);
                }
                else
                {
                    // Only reports the error; result keeps its initial value of true.
                    InvokeConditionNotSupportedForCatalogElementTypeErrorEvent(MethodBase.GetCurrentMethod()?.Name, catalogElement);
                }
            }
            return result;
        }

        /// <summary>
        /// Evaluates each condition in the engine and records the Reason of every failing one. For
        /// example, with three conditions where the second and third fail, the result is false and
        /// reasons gets two entries. A null set or list gives true with no reasons.
        /// </summary>
        private static bool Result(List<string> reasons, UseCaseConditions conditions, IInstallEngineWrapper engine)
        {
            bool result = true;
            if (conditions?.ConditionList != null)
            {
                foreach (var condition in conditions.ConditionList)
                {
                    var conditionOk = engine.EvaluateCondition(condition.Content);
                    if (!conditionOk)
                    {
                        reasons.Add(condition.Reason);
                        result = false;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Removes the detect handlers first, so a later Detect starts from a fresh subscription.
        /// Then it copies the detected states into the baseline, and only after that raises
        /// DetectComplete. This way, subscribers see a baseline that matches the detected state.
        /// </summary>
        private void OnDetectComplete(object sender, DetectCompleteEventArgs e)
        {
            WixLogger.Print(GetType().Name + "::" + MethodInfo.GetCurrentMethod().Name, $"On Detect complete event arrived. Status = {e.Status} StackTrace: {WixLogger.GetStringAsOneLineString(System.Environment.StackTrace)}");

            UnregisterDetectEvents();

            if (_applicationDispatcher != null)
                _applicationDispatcher.SafeExecutionSync(ConnectPackages);
            else
                InvokeApplicationDispatcherIsNullErrorEvent(MethodBase.GetCurrentMethod()?.Name);

            OnDetectComplete();
        }

        /// <summary>
        /// Runs through the dispatcher; it only copies the detected states into the baseline lists.
        /// </summary>
        private void ConnectPackages()
        {
            SyncInitialPackagesState();
        }

        /// <summary>
        /// Walks the feature tree recursively and copies each detected feature state into the
        /// baseline feature with the same package and feature Id. The children of a feature missing
        /// from the baseline are not visited.
        /// </summary>
        private void SyncInitialFeaturesState(string packageId, List<MsiFeature> features)
        {
            if (features != null)
            {
                foreach (var currentFeature in features)
                {

                    var foundFeature = BundlePackageHelper.FindFeature(InitialBundlePackages, packageId, currentFeature.Id);
                    if (foundFeature != null)
                    {
                        foundFeature.State = currentFeature.State;
                        SyncInitialFeaturesState(packageId, currentFeature.Features);
                    }
                }
            }
        }
        /// <summary>
        /// Copies each detected package state into the baseline package with the same Id, then
        /// copies its features. Packages missing from the baseline are skipped without an error.
        /// </summary>
        private void SyncInitialPackagesState()
        {
            if (BundlePackages != null)
            {
                foreach (var currentPackage in BundlePackages)
                {
                    var foundPackage = BundlePackageHelper.FindPackage(InitialBundlePackages, currentPackage.Id);
                    if (foundPackage != null)
                    {
                        foundPackage.State = currentPackage.State;
                        SyncInitialFeaturesState(currentPackage.Id, currentPackage.Features);
                    }
                }
            }
        }

        /// <summary>
        /// Reads WixBundleInstalled at the start of detection. "1" gives true; "0" or unparsable
        /// text gives false because TryParse leaves 0. If the variable is absent, the flag is left
        /// unchanged.
        /// </summary>
        private void OnDetectBegin(object sender, DetectBeginEventArgs e)
        {
            WixLogger.Print(GetType().Name + "::" + MethodInfo.GetCurrentMethod().Name, "Detect begin...");
            var stringVariables = InstallEngineWrapper.StringVariables;
            if (stringVariables.Contains(InstallerVariables.WixBundleInstalledVariableName))
            {
                int.TryParse(stringVariables[InstallerVariables.WixBundleInstalledVariableName], out var bundleInstalled);
                _isBundleInstalled = bundleInstalled > 0;
                WixLogger.Print(GetType().Name + "::" + MethodInfo.GetCurrentMethod().Name, $"Bundle installed -> {_isBundleInstalled}");
            }
        }

        private void OnDetectPackageComplete(object sender, DetectPackageCompleteEventArgs e)
        {
            WixLogger.Print(GetType().Name + "::" + MethodInfo.GetCurrentMethod().Name, $"called. PackageId = {e.PackageId} State = {e.State} Status = {e.Status}");
            SetPackageState(e);
        }

        /// <summary>
        /// Exceptions are logged and swallowed, so a failure while updating one package does not
        /// escape the engine callback.
        /// </summary>
        private void SetPackageState(DetectPackageCompleteEventArgs e)
        {
            try
            {
                WixLogger.Print(GetType().Name + "::" + MethodInfo.GetCurrentMethod().Name,
                    $"called. PackageId = {e.PackageId} State = {e.State} Status = {e.Status}");

                var findPackage = BundlePackageHelper.FindPackage(BundlePackages, e.PackageId);
                if (findPackage != null)
                {
                    WixLogger.Print(GetType().Name + "::" + MethodInfo.GetCurrentMethod().Name, $"Detect package: Package '{e.PackageId}' state changed old state: {findPackage.State} -> new: {e.State}");
                    // While a deprecated bootstrapper is being uninstalled, every detected package
                    // is forced to Superseded, whatever state the engine reported.
                    if (UninstallingDeprecatedProductBootstrapper)
                    {
                        findPackage.State = PackageState.Superseded;
                    }
                    else
                    {
                        findPackage.State = e.State;
                    }
                }
                else
                {
                    InvokeDetectPackageNotFoundErrorEvent(MethodBase.GetCurrentMethod()?.Name, e);
                }
            }
            catch (Exception ex)
            {
                WixLogger.Exception(GetType().Name + "::" + MethodInfo.GetCurrentMethod().Name, ex);
            }
        }

        /// <summary>
        /// Unlike package updates, feature state changes are routed through the dispatcher before
        /// touching BundlePackages.
        /// </summary>
        private void OnDetectMsiFeature(object sender, DetectMsiFeatureEventArgs e)
        {
            if (_applicationDispatcher != null)
            {
                _applicationDispatcher.SafeExecutionSync(() =>
                {
                    SetFeatureState(e);
                });
            }
            else
            {
                InvokeApplicationDispatcherIsNullErrorEvent(MethodBase.GetCurrentMethod()?.Name);
            }
        }

        private void SetFeatureState(DetectMsiFeatureEventArgs e)
        {
            // Looks up the feature by both package Id and feature Id, so the same feature Id in
            // two packages is kept apart.
            var findFeature = BundlePackageHelper.FindFeature(BundlePackages, e.PackageId, e.FeatureId);
            if (findFeature != null)
            {
                WixLogger.Print(GetType().Name + "::" + MethodInfo.GetCurrentMethod().Name, $"Detect feature: Feature '{e.FeatureId}' state changed old state: {findFeature.State} -> new: {e.State}, package='{e.PackageId}'");
                findFeature.State = e.State;
            }
            else
            {
                InvokeFeatureNotFoundErrorEvent(MethodBase.GetCurrentMethod()?.Name, e);
            }
        }

        /// <summary>
        /// Removes the apply handlers so that the next ApplyAction subscribes again from scratch. A
        /// non-zero status goes to the error path; zero is logged as eight hex digits, 0x00000000.
        /// </summary>
        private void OnApplyComplete(object sender, ApplyCompleteEventArgs e)
        {
            WixLogger.Info(GetType().Name + "::" + MethodInfo.GetCurrentMethod().Name, $"On Apply Complete ...{e.Result}");

            UnregisterApplyEvents();

            if (e.Status != 0)
            {
                InvokeApplyCompleteErrorErrorEvent(MethodBase.GetCurrentMethod()?.Name, e);
            }
            else
            {
                WixLogger.Info(GetType().Name + "::" + MethodInfo.GetCurrentMethod().Name, $"Apply completed successful. Code: 0x{e.Status:x8}");
            }
        }

        private void OnApplyBegin(object sender, ApplyBeginEventArgs e)
        {
            WixLogger.Info(GetType().Name + "::" + MethodInfo.GetCurrentMethod().Name, $"On apply begin ...{e.Result}");
        }

        /// <summary>
        /// Runs the actions of the installer-catalog node that matches this bundle's version. If
        /// there is no matching node or it has no actions, nothing happens. Only a missing catalog
        /// raises an error event.
        /// </summary>
        public void InstallActions(LaunchAction launchAction)
        {
            if (InstallerCatalog != null)
            {
                Actions actions = InstallerCatalog.FindActiveInstallerNode(BundleVersion)?.Actions;
                WixLogger.Print(GetType().Name + "::" + MethodInfo.GetCurrentMethod().Name, $"LaunchAction={launchAction} Actions: {actions}");

                actions?.InstallActions(launchAction);
            }
            else
            {
                InvokeInstallerCatalogIsNullErrorEvent(MethodBase.GetCurrentMethod()?.Name, launchAction);
            }
        }

        private void OnExistingBundleDetected(object sender, DetectRelatedBundleEventArgs e)
        {
            _isBundleInstalled = e.Version.ToString() == BundleVersion;
        }

        /// <summary>
        /// WindowInteropHelper.Handle is IntPtr.Zero until the WPF window has a native window. Call
        /// this after the window has been shown, and before ApplyAction, which passes the handle to
        /// Apply.
        /// </summary>
        public void SetWindowHandle(Window view)
        {
            var windowInteropHelper = new WindowInteropHelper(view);
            _hwnd = windowInteropHelper.Handle;
        }

        /// <summary>
        /// Sets the active product and syncs its state with the MSI components before delegating,
        /// so planning sees the product's current selection.
        /// </summary>
        public void PlanAction(UseCaseProduct activeProduct, LaunchAction action)
        {
            ActiveProduct = activeProduct;
            ActiveProduct?.SyncStateWithMsiComponents();

            WixLogger.Info(GetType().Name + "::" + MethodInfo.GetCurrentMethod().Name, $"Plan action: Product: '{ActiveProduct?.DisplayName}', action = {action}");

            PlanAction(action);
        }

        /// <summary>
        /// Resolves the install folder (the persisted path, otherwise the default) and writes it to
        /// the Burn variable and to persistence before calling Plan. This ordering is what makes
        /// the engine see the chosen folder. Exceptions are logged and swallowed, and an earlier
        /// failure skips Plan.
        /// </summary>
        public void PlanAction(LaunchAction action)
        {
            try
            {
                // Stored before anything can fail, so LastAction reflects the request even when
                // planning throws.
                _lastAction = action; // save last action

                if (ActiveProduct != null)
                {
                    WixLogger.Info(GetType().Name + "::" + MethodInfo.GetCurrentMethod().Name, $"Plan action: Product id: {ActiveProduct.UniqueId}, name: '{ActiveProduct.DisplayName}', action = {action}");
                    var locationPath  = ReadLocationPath(ActiveProduct.UniqueId);
                    SetLocationPath(ActiveProduct.UniqueId, locationPath);
                }
                else
                {
                    WixLogger.Warning($"{GetType().Name}::{MethodInfo.GetCurrentMethod().Name} - Plan action: action = {action}, no active product!");
                }

                InstallEngineWrapper?.Plan(action);
            }
            catch (Exception e)
            {
                WixLogger.Exception(GetType().Name + "::" + MethodInfo.GetCurrentMethod().Name, e);
            }
        }

        /// <summary>
        /// Subscribes to the apply events before calling Apply, so the begin and complete callbacks
        /// are caught. It applies whatever was last planned, using the handle set by
        /// SetWindowHandle.
        /// </summary>
        public void ApplyAction()
        {
            WixLogger.Info(GetType().Name + "::" + MethodBase.GetCurrentMethod().Name, $"Apply action {_lastAction} CallStack: " + GetStringAsOneLineString(System.Environment.StackTrace));

            RegisterApplyEvents();
            InstallEngineWrapper.Apply(_hwnd);
        }

        /// <summary>
        /// Unsubscribes first, so repeated calls never attach the same handlers twice. In C#,
        /// removing a delegate that is not attached does nothing.
        /// </summary>
        private void RegisterApplyEvents()
        {
            UnregisterApplyEvents();

            WixLogger.Info(GetType().Name + "::" + MethodInfo.GetCurrentMethod().Name, $"{System.Reflection.MethodBase.GetCurrentMethod()} called.");

            if (InstallEngineWrapper != null)
            {
                InstallEngineWrapper.ApplyBegin += OnApplyBegin;
                InstallEngineWrapper.SubscribeToApplyComplete(OnApplyComplete);
            }
        }

        private void UnregisterApplyEvents()
        {
            WixLogger.Info(GetType().Name + "::" + MethodInfo.GetCurrentMethod().Name, $"{System.Reflection.MethodBase.GetCurrentMethod()} called.");

            if (InstallEngineWrapper != null)
            {
                InstallEngineWrapper.UnsubscribeToApplyComplete(OnApplyComplete);
                InstallEngineWrapper.ApplyBegin -= OnApplyBegin;
            }
        }

        /// <summary>
        /// Clears any existing subscription before adding handlers. With a null wrapper, both this
        /// method and the UnregisterDetectEvents call inside it raise the same error event, so two
        /// events are raised.
        /// </summary>
        private void RegisterDetectEvents()
        {
            UnregisterDetectEvents();
            if (InstallEngineWrapper != null)
            {
                WixLogger.Print(GetType().Name + "::" + MethodInfo.GetCurrentMethod().Name, "Register detect events");

                InstallEngineWrapper.DetectBegin += OnDetectBegin;
                InstallEngineWrapper.SubscribeToDetectComplete(OnDetectComplete);
                InstallEngineWrapper.DetectPackageComplete += OnDetectPackageComplete;
                InstallEngineWrapper.DetectMsiFeature += OnDetectMsiFeature;

                InstallEngineWrapper.DetectRelatedBundle += OnExistingBundleDetected;
            }
            else
            {
                InvokeInstallerEngineWrapperIsNullErrorEvent(MethodBase.GetCurrentMethod()?.Name);
            }
        }

        private void UnregisterDetectEvents()
        {
            if (InstallEngineWrapper != null)
            {
                WixLogger.Print(GetType().Name + "::" + MethodInfo.GetCurrentMethod().Name, "Un-Register detect events");

                InstallEngineWrapper.DetectBegin -= OnDetectBegin;
                InstallEngineWrapper.UnsubscribeToDetectComplete(OnDetectComplete);
                InstallEngineWrapper.DetectPackageComplete -= OnDetectPackageComplete;
                InstallEngineWrapper.DetectMsiFeature -= OnDetectMsiFeature;

                InstallEngineWrapper.DetectRelatedBundle -= OnExistingBundleDetected;
            }
            else
            {
                InvokeInstallerEngineWrapperIsNullErrorEvent(MethodBase.GetCurrentMethod()?.Name);
            }
        }

        /// <summary>
        /// Registers the handlers before starting detection, so no early callback arrives without a
        /// subscriber.
        /// </summary>
        public void Detect()
        {
            var engine = InstallEngineWrapper;
            RegisterDetectEvents();

            WixLogger.Print(GetType().Name + "::" + MethodInfo.GetCurrentMethod().Name, "Detect ...");

            engine.Detect();
        }

        /// <summary>
        /// Used as a fallback only while the flag is false. It opens the machine-wide uninstall key
        /// with ExecuteKey (read) rights and sets the flag when a subkey name equals
        /// BundleProviderKey. The name match uses Enumerable.Contains, so it is exact and
        /// case-sensitive. The key is closed only when it opened.
        /// </summary>
        private void ValidateBundleInstallation()
        {
            if (!_isBundleInstalled)
            {
                var uninstallKey = Registry.LocalMachine.OpenSubKey(InstallerConstants.RegistryUninstallKeyName,
                    RegistryRights.ExecuteKey);
                if (uninstallKey != null)
                {
                    var subKeyNames = uninstallKey.GetSubKeyNames();
                    if (subKeyNames.Contains(BundleProviderKey ?? string.Empty))
                    {
                        _isBundleInstalled = true;
                    }
                    uninstallKey.Close();
                }
            }
        }


        /// <summary>
        /// Prefers the persisted path. A null or whitespace result falls back to the default built
        /// from the product's install-folder Burn variable.
        /// </summary>
        public string ReadLocationPath(string productUniqueId)
        {
            var result = ReadLocationPathFromPersistence(productUniqueId);

            if (!IsLocationPathValid(result))
            {
                result = GetDefaultLocationPath(productUniqueId);
            }

            return result;
        }
        /// <summary>
        /// Ignores calls with a blank product id or path. Otherwise it writes the path both to the
        /// Burn variable, for the engine, and to persistence, so the next ReadLocationPath returns
        /// it.
        /// </summary>
        public void SetLocationPath(string productUniqueId, string locationPath)
        {
            if (IsProductIdValid(productUniqueId) && IsLocationPathValid(locationPath))
            {
                var variableName = GetInstallFolderVariableName(productUniqueId);
                SetBurnVariable(variableName, locationPath);
                PersistLocationPath(productUniqueId, locationPath);
            }
        }

        /// <summary>
        /// Passes both values straight to persistence, with no checks on the path.
        /// </summary>
        public void SetDownloadCachePath(string downloadCachePath, bool keepDownloadCacheAfterInstallation)
        {
            PersistenceManager.WriteDownloadCachePath(downloadCachePath);
            PersistenceManager.WriteKeepDownloadCacheAfterInstallation(keepDownloadCacheAfterInstallation);
        }

        /// <summary>
        /// Takes the current value of the product's install-folder variable and resolves its
        /// placeholders against the engine's variables.
        /// </summary>
        private string GetDefaultLocationPath(string productUniqueId)
        {
            var variableName = GetInstallFolderVariableName(productUniqueId);
            var originalText = GetBurnVariable(variableName);
            originalText = ResolvePlaceholders(originalText);

            return originalText;
        }

        /// <summary>
        /// The shared product id maps to the shared-folder variable. Any other id maps to the
        /// prefix followed by the id; for example, id "X" gives the prefix plus "X".
        /// </summary>
        private string GetInstallFolderVariableName(string productUniqueId)
        {
            string result;
            if (IsProductIdForSharedFolder(productUniqueId))
            {
                result = InstallerVariables.InstallFolderSharedVariable;
            }
            else
            {
                result = InstallerVariables.InstallFolderProductVariableNamePrefix + productUniqueId;
            }
            return result;
        }

        private bool IsProductIdForSharedFolder(string productUniqueId)
        {
            // string.Equals(string) compares ordinally and is case-sensitive.
            return productUniqueId.Equals(InstallerConstants.ProductId_Shared);
        }

        private bool IsProductIdValid(string productUniqueId)
        {
            return !string.IsNullOrWhiteSpace(productUniqueId);
        }

        private bool IsLocationPathValid(string locationPath)
        {
            return !string.IsNullOrWhiteSpace(locationPath);
        }

        private string ResolvePlaceholders(string originalText)
        {
            var bundleVariableResolver = new BundleVariableResolver(InstallEngineWrapper);
            return bundleVariableResolver.ResolvePlaceholders(originalText);
        }

        /// <summary>
        /// The shared folder and per-product folders are stored through separate persistence calls.
        /// The result is whatever the out parameter holds after the call.
        /// </summary>
        private string ReadLocationPathFromPersistence(string productUniqueId)
        {
            string result;
            if (IsProductIdForSharedFolder(productUniqueId))
            {
                PersistenceManager.ReadProgramSharedPath(out result);
            }
            else
            {
                PersistenceManager.ReadProgramPath(productUniqueId, out result);
            }
            return result;
        }

        /// <summary>
        /// Mirrors ReadLocationPathFromPersistence, so a path written here is read back by the same
        /// branch.
        /// </summary>
        private void PersistLocationPath(string productUniqueId, string locationPath)
        {
            if (IsProductIdForSharedFolder(productUniqueId))
            {
                PersistenceManager.WriteProgramSharedPath(locationPath);
            }
            else
            {
                PersistenceManager.WriteProgramPath(productUniqueId, locationPath);
            }
        }

        public void SetBurnVariable(string variableName, string value)
        {
            InstallEngineWrapper?.SetBurnVariable(variableName, value);
        }

        /// <summary>
        /// Returns an empty string when there is no wrapper; otherwise it returns whatever the
        /// wrapper gives back.
        /// </summary>
        private string GetBurnVariable(string variableName)
        {
            var result = string.Empty;

            if (InstallEngineWrapper != null)
            {
                result = InstallEngineWrapper.GetBurnVariable(variableName);
            }

            return result;
        }

        #region error events

        /// <summary>
        /// Each error helper builds a class-and-method prefix and reports through
        /// ErrorManagerEvents.Error with its own error code, rather than throwing.
        /// </summary>
        private void InvokeConditionNotSupportedForCatalogElementTypeErrorEvent(string methodName, UseCaseCatalogElement catalogElement)
        {
            var info = GetClassMethodInfo(methodName);
            ErrorManagerEvents.Error(this, DaltelixErrors.ConditionsNotSupportedForThisCatalogTagType, $"{info}: Conditions not supported for type {catalogElement.GetType()}");
        }

        private void InvokeInstallerCatalogIsNullErrorEvent(string methodName, LaunchAction launchAction)
        {
            var info = GetClassMethodInfo(methodName);
            ErrorManagerEvents.Error(this, DaltelixErrors.InstallerCatalogIsNull, $"{info}: launchAction={launchAction} InstallerCatalog is NULL!");
        }

        private void InvokeInstallerEngineWrapperIsNullErrorEvent(string methodName)
        {
            var info = GetClassMethodInfo(methodName);
            ErrorManagerEvents.Error(this, DaltelixErrors.InstallerEngineWrapperIsNull, $"{info} - Installer engine wrapper is null");
        }

        private void InvokeFeatureNotFoundErrorEvent(string methodName, DetectMsiFeatureEventArgs e)
        {
            var info = GetClassMethodInfo(methodName);
            ErrorManagerEvents.Error(this, DaltelixErrors.FeatureNotFound, $"{info}: Detect feature: Feature '{e.FeatureId}' not found! package='{e.PackageId}'");
        }
        private void InvokeApplicationDispatcherIsNullErrorEvent(string methodName)
        {
            var info = GetClassMethodInfo(methodName);
            ErrorManagerEvents.Error(this, DaltelixErrors.ApplicationDispatcherIsNull3,$"{info} - ApplicationDispatcher is null");
        }
        private void InvokeDetectPackageNotFoundErrorEvent(string methodName, DetectPackageCompleteEventArgs e)
        {
            var info = GetClassMethodInfo(methodName);
            ErrorManagerEvents.Error(this, DaltelixErrors.DetectPackagePackageNotFound, $"{info}: Detect package: Package '{e.PackageId}' not found!");
        }

        private void InvokeDetectCompleteNotHandledErrorEvent(string methodName)
        {
            var info = GetClassMethodInfo(methodName);
            ErrorManagerEvents.Error(this, DaltelixErrors.DetectCompleteNotHandled1,
                $"{info} - Detect complete not handled!");
        }

        private void InvokeApplyCompleteErrorErrorEvent(string methodName, ApplyCompleteEventArgs e)
        {
            var msg = new Win32Exception(e.Status).Message;
            var info = GetClassMethodInfo(methodName);
        }

        /// <summary>
        /// Logs the current stack trace collapsed onto one line, so it can be traced back to where
        /// detection was completed.
        /// </summary>
        private void LogMessageDetectComplete(string methodName)
        {
            WixLogger.Print(GetClassMethodInfo(methodName), $"Detect complete. StackTrace: " + WixLogger.GetStringAsOneLineString(System.Environment.StackTrace));
        }

        /// <summary>
        /// Uses the runtime type, so a derived class reports its own class name in error and log
        /// prefixes.
        /// </summary>
        private string GetClassMethodInfo(string methodName)
        {
            return ReflectHelper.GetClassMethodInfo(GetType(), methodName);
        }

        #endregion error events
    }
}
