/*
 * Installs the bundle and its active use-case products through the installer engine. Install runs
 * detection and product deserialization, and writes a bundle install request file when the bundle
 * is not installed yet. It then installs each active product not yet installed, keeping those in a
 * list, and plans and applies with LaunchAction.Install. StartInstalling hooks the engine's plan
 * and apply callbacks, which set the PlanComplete, ApplyComplete and FinalResult state inherited
 * from WorkflowController, and blocks until planning ends. A nonzero apply status uninstalls again
 * the products this run installed.
 */
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Installer.Base.Workflow.Actions;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Installer.Bootstrapper.Workflow.Actions.Interfaces;
using InstallerBL.Application.Interfaces.Bootstrapper;
using InstallerNetLib.CustomActions;
using InstallerNetLib.Definitions;
using InstallerNetLib.Logging;
using System.Collections.Generic;
using System.Reflection;
using InstallerBL.Application.Metadata.Catalogs.Product.UseCases;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using System;

namespace InstallerBL.Application.Bootstrapper.ProductBootstrapper.Installer.Bootstrapper.Workflow.Actions
{
    public class InstallBootstrapperWorkflowController : WorkflowController, IInstallBootstrapperWorkflowController
    {
        /// <summary>
        /// Same instance that is passed to the base constructor; used here for the product list,
        /// the plan and apply callbacks and the bundle request file.
        /// </summary>
        private readonly IInstallerEngineController _engine;

        public InstallBootstrapperWorkflowController(IInstallerEngineController engine) : base(engine)
        {
            _engine = engine;
        }

        /// <summary>
        /// Plan complete sets the flag, and the apply callback records the status and removes
        /// itself.
        /// </summary>
        void StartInstalling()
        {
            // Reset before the callbacks are hooked, so the flag turns true for this plan only
            // through the handler below.
            PlanComplete = false;

            _engine.RegisterPlanEvents();
            _engine.PlanComplete += (sender, args) =>
            {
                PlanComplete = true;
            };
            _engine.ApplyComplete += (sender, args) =>
            {
                _engine.UnregisterApplyCompleteEvent();
                // The engine's result code; zero means success, and Install compares it with zero
                // to decide whether to roll products back.
                FinalResult = args.Status;
                ApplyComplete = true;
            };

            // The plan copies the package and feature states of the active products.
            _engine.GetActiveUseCaseProducts().ForEach(product => product.SyncStateWithMsiComponents());
            Plan(LaunchAction.Install);
            WaitUntilPlanCompleted();
        }

        public bool Install()
        {
            var methodName = MethodBase.GetCurrentMethod()?.Name;
            var result = false;
            try
            {
                LogMessageMethodCalled(methodName);

                Engine.SetActualEngineState(LaunchAction.Install);
                ApplyComplete = false;

                Detect();

                var deserializationOk = DeserializeProducts();
                LogMessageDeserializationResult(methodName, deserializationOk);

                // Only needed when the bundle itself is absent; an installed bundle goes straight
                // on to its products.
                if (!IsBundleInstalled)
                    _engine.CreateBootstrapperInstallRequestFile();

                // Products are installed here, before planning; the list holds only the ones this
                // call installed, so a rollback leaves products that were already present alone.
                var processedUseCaseProducts = CreateUseCaseProductsInstallationList();

                LogMessageStartInstallBootstrapper(methodName);

                StartInstalling();

                // Cleared again after planning so that only the ApplyComplete handler firing for
                // the next apply can set it.
                ApplyComplete = false;
                RegisterApplyEvents();

                // Applies once planning is done; the wait below is on this apply.
                Engine.ApplyAction();

                WaitUntilApplyCompleted(InstallerConstants.MaxBootstrapperApplyWaitTimeInMs);

                // Example: active products A (already installed) and B (not installed) give a list
                // of only B, so a nonzero status calls B.Uninstall alone. The return value stays
                // true either way, since it only records that no exception was thrown.
                if (FinalResult != 0)
                    foreach (var useCaseProduct in processedUseCaseProducts)
                    {
                        useCaseProduct.Uninstall();
                    }

                result = true;
                LogMessageInstallBootstrapperFinished(methodName);
            }
            catch (Exception ex)
            {
                LogException(methodName, ex);
            }
            finally
            {
                // Runs on success and on exception, so the engine hears that the action ended even
                // when Install returns false.
                Engine?.ActionCompleted();
            }

            return result;
        }

        bool DeserializeProducts() => DeserializeProducts(LaunchAction.Install);

        public void Plan() => Plan(LaunchAction.Install);

        /// <summary>
        /// Returns an empty list when _engine is null or when every active product already reports
        /// Installed.
        /// </summary>
        List<UseCaseProduct> CreateUseCaseProductsInstallationList()
        {
            var list = new List<UseCaseProduct>();
            if (_engine != null)
            {
                var products = _engine.GetActiveUseCaseProducts();
                foreach (var useCaseProduct in products)
                {
                    if (!useCaseProduct.Installed)
                    {
                        useCaseProduct.Install();
                        list.Add(useCaseProduct);
                    }
                }
            }

            return list;
        }


        #region logging

        private void LogMessageMethodCalled(string methodName)
        {
            WixLogger.Info(GetClassMethodInfo(methodName), "Install Bootstrapper begin ");
        }

        private void LogMessageStartInstallBootstrapper(string methodName)
        {
            WixLogger.Info(GetClassMethodInfo(methodName), "Install Bootstrapper StartInstalling ");
        }

        private void LogMessageInstallBootstrapperFinished(string methodName)
        {
            WixLogger.Info(GetClassMethodInfo(methodName), "Install Bootstrapper end ");
        }

        private void LogMessageDeserializationResult(string methodName, bool deserializationOk)
        {
            WixLogger.Info(GetClassMethodInfo(methodName), $"DeserializationOk = {deserializationOk}");
        }

        private void LogException(string methodName, Exception exception)
        {
            WixLogger.Exception(GetClassMethodInfo(methodName), exception);
        }

        #endregion
    }
}
