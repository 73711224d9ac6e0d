/*
 * Drives one product through the engine. Install and Uninstall both go through Execute, which
 * resets the completion flags, plans through the product installer, sets the engine state and
 * waits for the plan. It then writes a request file, applies, and waits up to a timeout chosen per
 * action. The product model records its new state only when the apply completed with a final
 * result of 0. Execute always passes the final result back to the engine and signals the action as
 * completed, also after an exception.
 */
using System;
using System.Collections.Generic;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Installer.Base.Workflow.Actions;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Installer.Product.Interfaces;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Interfaces;
using InstallerBL.Application.Common.Definitions;
using InstallerBL.Application.Interfaces.Bootstrapper;
using InstallerBL.Application.Metadata.Catalogs.Product.UseCases;
using InstallerNetLib.CustomActions;
using InstallerNetLib.Definitions;
using InstallerNetLib.Logging;

namespace InstallerBL.Application.Bootstrapper.ProductBootstrapper.Installer.Product.Workflow
{
    /// <summary>
    /// Installs, changes or removes one product: plan with the catalog's states, apply, then record
    /// the product's new state.
    /// </summary>
    public class ProductWorkflowController : WorkflowController, IProductWorkflowController
    {
        private readonly ProductInstaller _productInstaller;

        public ProductWorkflowController(IErrorManagerEvents errorManagerEvents, ProductInstaller productInstaller,
            IInstallerEngineController engine) : base(engine)
        {
            _productInstaller = productInstaller;
        }

        public event EventHandler<UseCaseProduct> UninstallProductRequest;

        public bool Install(UseCaseProduct product)
        {
            // An installed product is modified rather than installed again, and the same test
            // picks the custom action for the request file.
            var installAction = product.Installed ? InstallActions.Modify : InstallActions.Install;
            var result = Execute(product, installAction,
                () => CreateInstallRequestFile(product), InstallerConstants.MaxProductApplyWaitTimeInMs);
            if (result)
            {
                // The product is marked installed in the model only after success; a failed run
                // leaves the model as it was.
                product.Install();
            }

            return result;
        }

        public bool Uninstall(UseCaseProduct product)
        {
            // Raised before any planning, so subscribers hear of the request even when the plan or
            // the apply fails.
            UninstallProductRequest?.Invoke(this, product);
            // A removal of single catalog items leaves the product installed; a removal of the
            // whole product switches all its components off before the plan.
            var wholeProduct = _productInstaller.CatalogItemUniqueIds == null || _productInstaller.CatalogItemUniqueIds.Count == 0;
            if (wholeProduct)
            {
                _productInstaller.MarkAllComponentsAsToUninstall();
            }

            var result = Execute(product, InstallActions.Remove,
                () => CreateUninstallRequestFile(product), InstallerConstants.MaxProductApplyUninstallWaitTimeInMs);
            if (result)
            {
                // Both branches run only on success; a failed removal leaves the model unchanged.
                if (wholeProduct)
                {
                    product.Uninstall();
                }
                else
                {
                    product.Install();
                }
            }

            return result;
        }

        /// <summary>
        /// Plans through the product installer, so the plan callbacks copy the catalog's feature and
        /// package states, then applies and waits for the result.
        /// </summary>
        private bool Execute(UseCaseProduct product, InstallActions installAction, Func<bool> createRequestFile, long timeoutInMs)
        {
            var result = false;
            try
            {
                // The flags are reset before each run, so values left by an earlier run can't
                // satisfy the checks after the waits.
                PlanComplete = false;
                ApplyComplete = false;
                // -1 stays in place unless a callback reports a result, so the success test below
                // fails.
                FinalResult = -1;
                // Plan events are registered before planning starts, so no plan callback is
                // missed.
                RegisterPlanEvents();
                _productInstaller.Plan(installAction);
                // The engine state follows the launch action that the product installer chose
                // while planning.
                Engine.SetActualEngineState(_productInstaller.LaunchAction);
                WaitUntilPlanCompleted();

                // The request file is written only after the plan completed. If writing it fails,
                // nothing is applied and the result stays false.
                if (PlanComplete && createRequestFile())
                {
                    Engine.ApplyAction();
                    WaitUntilApplyCompleted(timeoutInMs);
                    // Success needs both an apply reported complete within the wait and a final
                    // result of 0. A timeout or any nonzero code gives false.
                    result = ApplyComplete && FinalResult == 0;
                }

                // This is logged even when nothing was applied; the status is then whatever the
                // plan left, -1 unless a callback set it.
                WixLogger.Info(GetClassMethodInfo("Execute"), $"{installAction} {product.UniqueId}: Status = {FinalResult}");
            }
            catch (Exception ex)
            {
                // Exceptions are logged and not rethrown, and the method then returns false.
                WixLogger.Exception(GetClassMethodInfo("Execute"), ex);
            }
            finally
            {
                Engine.FinalResult = FinalResult;
                Engine.ActionCompleted();
            }

            return result;
        }

        private bool CreateInstallRequestFile(UseCaseProduct product)
        {
            // The file name is built from the compact installer name, the product id and the
            // custom action: modify for an installed product, install otherwise.
            var fileName = CustomActionsHelper.GetProductRequestFileName(Engine.InstallerCompactName, product.UniqueId,
                product.Installed ? EnumCustomAction.ModifyProducts : EnumCustomAction.InstallProducts);
            // Passes the product's total installed size and a use-case string built from a
            // one-item list that holds only this product.
            return RequestFileSerializer.CreateInstallRequestFile(fileName, Engine.BundleProviderKey, product.UniqueId,
                Engine.BundleManufacturer, Engine.BundleAboutUrl, product.DisplayName, Engine.BundleDisplayName,
                Engine.InstallerSubFolder, product.Version, product.AbsoluteProductDisplayIconPath, product.TotalInstalledSize(),
                Engine.CreateInstalledUseCasesString(new List<UseCaseProduct> { product }), Engine.InstallerCompactName, Engine.BundleVersion);
        }

        public bool CreateUninstallRequestFile(UseCaseProduct product)
        {
            // Declared on the interface, so the removal request can also be written without
            // running Execute; the name uses the uninstall custom action.
            var fileName = CustomActionsHelper.GetProductRequestFileName(Engine.InstallerCompactName, product.UniqueId,
                EnumCustomAction.UninstallProducts);
            return RequestFileSerializer.CreateUninstallRequestFile(fileName, Engine.BundleDisplayName, product.UniqueId,
                Engine.InstallerCompactName);
        }
    }
}
