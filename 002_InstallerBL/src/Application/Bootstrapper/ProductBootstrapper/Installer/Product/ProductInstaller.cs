/*
 * Represents one catalog product to the bootstrapper: it holds the product's use-case model,
 * copies its display data on Update, and sets the product's components to be installed or removed
 * before handing the product to a workflow controller. The workflow controller is created on first
 * use, and its uninstall request is forwarded through this class's own UninstallProductRequest
 * event. Planning goes straight to the engine controller, which is also told which product is
 * active before components are marked. The user interface is involved through events:
 * RequestModifyDialog, and RequestUninstallQuestion, whose handler writes its answer into the
 * event arguments.
 */
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Installer.Product.Interfaces;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Installer.Product.Workflow;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Interfaces;
using InstallerBL.Application.Common.Definitions;
using InstallerBL.Application.Interfaces.Bootstrapper;
using InstallerBL.Application.Metadata.Catalogs.BaseClasses;
using InstallerBL.Application.Metadata.Catalogs.Interfaces;
using InstallerBL.Application.Metadata.Catalogs.Product.UseCases;
using InstallerBL.Application.Metadata.Catalogs.Product.UseCases.Elements;
using InstallerBL.Application.Metadata.Events;
using InstallerBL.Interfaces.Bootstrapper;
using InstallerNetLib.Helpers;
using InstallerNetLib.Logging;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace InstallerBL.Application.Bootstrapper.ProductBootstrapper.Installer.Product
{
    public class ProductInstaller : IProductInstaller
    {
        #region Fields

        private readonly IInstallerEngineController _engineController;
        private readonly IBootstrapperInstaller _bootstrapperInstaller;

        private IProductWorkflowController _workflowController;

        private List<ProductRelease> _releases;
        protected readonly UseCaseProduct _useCaseProduct;

        /// <summary>
        /// A new GUID for each instance, used only in ToString so that log lines can tell two
        /// installers for the same product apart.
        /// </summary>
        private readonly string _aObjectId;

        #endregion Fields

        #region Constructors

        public ProductInstaller(IErrorManagerEvents errorManagerEvents,
            IBootstrapperInstaller bootstrapperInstaller,
            IInstallerEngineController engineController,
            UseCaseProduct useCaseProduct)
        {
            ErrorManagerEvents = errorManagerEvents;
            _engineController = engineController;
            _useCaseProduct = useCaseProduct;
            _bootstrapperInstaller = bootstrapperInstaller;
            // Unknown until Plan converts an install action; ToString reports this value.
            LaunchAction = LaunchAction.Unknown;

            _aObjectId = Guid.NewGuid().ToString();
        }

        #endregion Constructors

        #region Properties

        private IErrorManagerEvents ErrorManagerEvents { get; }

        /// <summary>
        /// Built on first read through the virtual CreateWorkflowController and reused afterwards,
        /// so every install and uninstall call goes through the same controller.
        /// </summary>
        private IProductWorkflowController WorkflowController
        {
            get
            {
                return _workflowController ?? (_workflowController = CreateWorkflowController(_engineController));
            }
        }

        public UseCaseProduct UseCaseProduct
        {
            get { return _useCaseProduct; }
        }

        public LaunchAction LaunchAction { get; set; }

        public string ProductName { get; set; }

        public string ProductVersion { get; set; }

        public string ProductUniqueId
        {
            get { return _useCaseProduct?.UniqueId; }
        }

        public bool IsProductInstalled { get; set; }

        public string ProductDescription { get; set; }

        public List<string> CatalogItemUniqueIds { get; set; }

        public string ProductReleaseNotes { get; set; }

        public List<ProductRelease> Releases
        {
            // Reading never yields null: an empty list is created on first access; assigning null
            // just makes the next read create a fresh one.
            get { return _releases ?? (_releases = new List<ProductRelease>()); }
            set { _releases = value; }
        }
        #endregion
        public event EventHandler<UseCaseProduct> UninstallProductRequest;

        public event EventHandler RequestModifyDialog;

        public event EventHandler<UninstallQuestionEventArgs> RequestUninstallQuestion;

        public void ClearProductSetupUsedFlag()
        {
            if (UseCaseProduct != null)
            {
                UseCaseProduct.ProductSetupUsed = false;
            }
        }

        /// <summary>
        /// The forwarding handler passes on this installer's own product whatever product the
        /// workflow reports, so subscribers always receive the product held here.
        /// </summary>
        protected virtual IProductWorkflowController CreateWorkflowController(IInstallerEngineController engine)
        {
            var workflow = new ProductWorkflowController(ErrorManagerEvents, this, engine);

            workflow.UninstallProductRequest += (sender, product) =>
            {
                InvokeUninstallProductRequest(this, _useCaseProduct);
            };

            return workflow;
        }

        /// <summary>
        /// Both parameters are ignored: the event always carries this instance as sender and the
        /// stored product.
        /// </summary>
        protected void InvokeUninstallProductRequest(object sender, UseCaseProduct useCaseProduct)
        {
            UninstallProductRequest?.Invoke(this, _useCaseProduct);
        }

        /// <summary>
        /// Reasons start as an empty list, so with no engine controller the method returns false
        /// and an empty list; otherwise both come from the engine controller.
        /// </summary>
        public bool EvaluateConditions(UseCaseCatalogElement catalogElement, out List<string> reasons)
        {
            var running = false;

            reasons = new List<string>();

            if (_engineController != null)
            {
                running = _engineController.EvaluateConditions(catalogElement, out reasons);
            }

            return running;
        }

        public bool CreateUninstallRequestFile()
        {
           return WorkflowController.CreateUninstallRequestFile(UseCaseProduct);
        }

        /// <summary>
        /// Order: the product is made active on the engine first, then given the Uninstall action,
        /// then every component is deactivated and the product's state is synchronised with its MSI
        /// components; with no engine controller nothing is done.
        /// </summary>
        public void MarkAllComponentsAsToUninstall()
        {
            if (_engineController != null)
            {
                _engineController.ActiveProduct = _useCaseProduct;
                if (_useCaseProduct != null)
                {
                    _useCaseProduct.InstallActions(LaunchAction.Uninstall);
                    _useCaseProduct.DeactivateAllComponents();
                    _useCaseProduct.SyncStateWithMsiComponents();
                }
            }
        }

        public void MarkAllComponentsAsToInstall(LaunchAction launchAction)
        {
            if (_engineController != null)
            {
                _engineController.ActiveProduct = _useCaseProduct;

                // A restored product keeps the component selection it came back with; only a fresh
                // product has every component switched on.
                if (!_useCaseProduct.Restored)
                {
                    _useCaseProduct?.ActivateAllComponents();
                }

                _useCaseProduct.InstallActions(launchAction);
            }
        }

        public void MarkAllComponentsAsUninstalled()
        {
            _useCaseProduct?.Uninstall();
        }

        /// <summary>
        /// The converted action is stored on LaunchAction and then passed to the engine, which
        /// plans for this product specifically; no handlers of this class are attached here.
        /// </summary>
        public void Plan(InstallActions installAction)
        {
            LaunchAction = ConvertInstallToLaunchAction(installAction);

            if (_engineController != null)
            {
                _engineController.RegisterPlanEvents();
                _engineController.InstallActions(LaunchAction);
                _engineController.PlanAction(_useCaseProduct, LaunchAction);
            }
        }

        /// <summary>
        /// Modify maps to Modify and any value other than Modify or Remove maps to Install. Remove
        /// depends on the bundle: if IsBundleInstalled is true, the result is Modify, so only this
        /// product is taken out while the bundle stays; otherwise it is Uninstall.
        /// </summary>
        private LaunchAction ConvertInstallToLaunchAction(InstallActions installAction)
        {
            LaunchAction launchAction;

            if (installAction == InstallActions.Modify)
            {
                launchAction = LaunchAction.Modify;
            }
            else if (installAction == InstallActions.Remove)
            {
                if (_engineController.IsBundleInstalled)
                {
                    launchAction = LaunchAction.Modify;
                }
                else
                {
                    launchAction = LaunchAction.Uninstall;
                }
            }
            else
            {
                launchAction = LaunchAction.Install;
            }

            return launchAction;
        }

        public void SetActiveProduct()
        {
            if (_engineController != null)
            {
                _engineController.ActiveProduct = _useCaseProduct;
            }
        }

        /// <summary>
        /// Installs the product.
        /// </summary>
        /// <returns>
        ///   <c>true</c> when installation was successful; otherwise <c>false</c>.
        /// </returns>
        public bool ExecuteInstall()
        {
            // Catalog items chosen by ID are switched on first and hidden components next, so the
            // workflow installs the full selection.
            LogMessageMethodCalled(MethodBase.GetCurrentMethod()?.Name);
            ActivateCatalogItems();

            ActivateHiddenVitalAndPreselectedComponents();

            var running = WorkflowController.Install(UseCaseProduct);

            LogMessageMethodCallFinished(MethodBase.GetCurrentMethod()?.Name);

            return running;
        }

        /// <summary>
        /// Only component refs that are UseCaseRefs with Visible false and a UseCase entity are
        /// switched on; visible refs and other ref types keep their current state.
        /// </summary>
        private void ActivateHiddenVitalAndPreselectedComponents()
        {
            IUseCaseTree iUseCaseTree = UseCaseProduct?.ActiveRelease?.IUseCaseTree;
            if (iUseCaseTree != null)
            {
                foreach (ComponentRef comp in iUseCaseTree.FindAllComponentRefs())
                {
                    var myiUse = comp as UseCaseRef;
                    UseCaseRef useCaseRef = myiUse;
                    if (myiUse != null && useCaseRef.Visible == false)
                    {
                        var useCase = useCaseRef.ComponentEntity as InstallerBL.Application.Metadata.Catalogs.Product.UseCases.UseCase;
                        if (useCase != null)
                        {
                            LogMessageIsActivatingComponentItem(MethodBase.GetCurrentMethod()?.Name, "Activating hidden UseCase " + useCase.Description);
                            useCase.IsActive = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// IDs are looked up in the active release; IDs that are not found are skipped. A nested
        /// product is only marked active, whereas use cases, packages and features are told to
        /// install. The first type test that matches wins.
        /// </summary>
        private void ActivateCatalogItems()
        {
            if (CatalogItemUniqueIds != null && UseCaseProduct != null)
            {
                foreach (var itemUniqueId in CatalogItemUniqueIds)
                {
                    var catalogItem = UseCaseProduct.ActiveRelease?.Find(itemUniqueId);

                    if (catalogItem != null)
                    {
                        if (catalogItem is UseCaseProduct createdUseCaseProduct)
                        {
                            LogMessageIsActivatingUseCaseProduct(MethodBase.GetCurrentMethod()?.Name, "UseCaseProduct " + itemUniqueId, createdUseCaseProduct);
                            createdUseCaseProduct.IsActive = true;
                        }
                        else if (catalogItem is UseCase createdUseCase)
                        {
                            LogMessageIsActivatingComponentItem(MethodBase.GetCurrentMethod()?.Name, "UseCase " + itemUniqueId);

                            createdUseCase.Install();
                        }
                        else if(catalogItem is Metadata.Catalogs.Product.UseCases.Elements.Package package)
                        {
                            LogMessageIsActivatingComponentItem(MethodBase.GetCurrentMethod()?.Name, "UseCase " + itemUniqueId);

                            package.Install();
                        }
                        else if (catalogItem is Metadata.Catalogs.Product.UseCases.Elements.Feature createdFeature)
                        {
                            LogMessageIsActivatingComponentItem(MethodBase.GetCurrentMethod()?.Name, "Feature " + itemUniqueId);

                            createdFeature.Install();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Uninstalls the product.
        /// </summary>
        /// <returns>
        ///   <c>true</c> when installation was successful; otherwise <c>false</c>.
        /// </returns>
        public bool ExecuteUninstall()
        {
            LogMessageStartExecuteUninstall(MethodBase.GetCurrentMethod()?.Name);

            DeactivateCatalogItems();

            return WorkflowController.Uninstall(UseCaseProduct);
        }

        /// <summary>
        /// Counterpart of ActivateCatalogItems that only clears IsActive; a found item that is not
        /// a product, use case or feature is left unchanged.
        /// </summary>
        private void DeactivateCatalogItems()
        {
            if (CatalogItemUniqueIds != null && UseCaseProduct != null)
            {
                foreach (var itemUniqueId in CatalogItemUniqueIds)
                {
                    var catalogItem = UseCaseProduct.ActiveRelease?.Find(itemUniqueId);

                    if (catalogItem != null)
                    {
                        if (catalogItem is UseCaseProduct createdUseCaseProduct)
                        {
                            createdUseCaseProduct.IsActive = false;
                        }
                        else if (catalogItem is UseCase createdUseCase)
                        {
                            createdUseCase.IsActive = false;
                        }
                        else if (catalogItem is Metadata.Catalogs.Product.UseCases.Elements.Feature createdFeature)
                        {
                            createdFeature.IsActive = false;
                        }
                    }
                }
            }
        }

        public void ShowModifyDialog()
        {
            RequestModifyDialog?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Returns whatever Result the handler left on the arguments; with no subscriber this is
        /// the arguments' initial value.
        /// </summary>
        private bool UninstallQuestion()
        {
            var e = new UninstallQuestionEventArgs();
            RequestUninstallQuestion?.Invoke(this, e);
            return e.Result;
        }

        /// <summary>
        /// The return value reports whether the uninstall went ahead (always true when no question
        /// is asked), not whether the uninstall itself succeeded.
        /// </summary>
        public bool Uninstall(bool showQuestion)
        {
            bool result = true;

            LogMessageStartUninstallWithQuestionOption(MethodBase.GetCurrentMethod()?.Name, showQuestion);

            if (showQuestion)
            {
                result = UninstallQuestion();
            }

            if (result)
            {
                ExecuteUninstall();
            }

            return result;
        }

        /// <summary>
        /// Copies the product's display fields first, because UpdateReleases depends on the
        /// IsProductInstalled value set here.
        /// </summary>
        public void Update(bool forceUpdate = false)
        {
            ProductName = UseCaseProduct.DisplayName;
            ProductDescription = UseCaseProduct.Description;
            ProductVersion = UseCaseProduct.Version;
            IsProductInstalled = UseCaseProduct.Installed;
            ProductReleaseNotes = UseCaseProduct.ReleaseNotes;
            UpdateReleases(forceUpdate);
        }

        private void UpdateReleases(bool forceUpdate)
        {
            // Copies the product's releases into a new list, so later changes to the product's
            // collection do not alter Releases.
            List<ProductRelease> releases = new List<ProductRelease>();

            foreach (ProductRelease release in UseCaseProduct.Releases)
            {
                releases.Add(release);
            }

            // Example: with two releases and the product not installed the list is replaced; with
            // one release, or once the product is installed, the previous Releases stay unless
            // forceUpdate is true.
            if (forceUpdate || (UseCaseProduct.Releases.Count > 1 && !IsProductInstalled))
            {
                Releases = releases;

                if (forceUpdate)
                {
                    foreach (ProductRelease release in Releases)
                    {
                        // Each status is set to Undefined and then back to its saved value, so it
                        // ends unchanged while its setter runs twice.
                        var releaseStatus = release.Status;
                        release.Status = ReleaseStatus.Undefined;
                        release.Status = releaseStatus;
                    }
                }
            }
        }

        #region Logging

        private void LogMessageIsActivatingUseCaseProduct(string methodName, string itemUniqueId, UseCaseProduct useCaseProduct)
        {
            WixLogger.Info(GetClassMethodInfo(methodName) ?? "", string.Format("Is activating {0}. useCaseProduct {1}", itemUniqueId, useCaseProduct));
        }

        private void LogMessageIsActivatingComponentItem(string methodName, string itemUniqueId)
        {
            WixLogger.Info(GetClassMethodInfo(methodName) ?? "", "Is activating " + itemUniqueId + ".");
        }

        private void LogMessageMethodCallFinished(string methodName)
        {
            WixLogger.Info(GetClassMethodInfo(methodName) ?? "", "end");
        }

        private void LogMessageMethodCalled(string methodName)
        {
            WixLogger.Info(GetClassMethodInfo(methodName) ?? "", "begin");
        }

        private void LogMessageStartExecuteUninstall(string methodName)
        {
            WixLogger.Info(GetClassMethodInfo(methodName) ?? "", "Uninstall product=" + UseCaseProduct?.DisplayName);
        }

        private void LogMessageStartUninstallWithQuestionOption(string methodName, bool showQuestion)
        {
            WixLogger.Info(GetClassMethodInfo(methodName) ?? "", string.Format("Uninstall, show question = {0}", showQuestion));
        }

        #endregion
        /// <summary>
        /// Null strings are shown as the text "null", so the format never receives a missing value.
        /// </summary>
        public override string ToString()
        {
            return string.Format(
                "{0}: " +
                "ProductUniqueId: {1} Installed: {2} ProductName: {3} ProductVersion: {4} Action: {5} AObjectId: {6}",
                GetType(),
                   ProductUniqueId ?? "null",
                IsProductInstalled,
                ProductName ?? "null",
                ProductVersion ?? "null",
                LaunchAction,
                _aObjectId);
        }
        private string GetClassMethodInfo(string methodName)
        {
            return ReflectHelper.GetClassMethodInfo(GetType(), methodName);
        }
    }
}
