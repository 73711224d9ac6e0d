/*
 * Uninstalls the bundle through the installer engine in one of two modes. In the normal mode,
 * Uninstall detects, deserializes products and writes one uninstall request file for the bundle
 * and one per installed product. It plans and applies only if all of those files were written. In
 * the deprecated-product-bootstrapper mode, the request files are skipped, and the end of apply is
 * tracked by its own flag, set in OnApplyCompleteEvent and polled by the overridden
 * WaitUntilApplyCompleted. In both modes the plan-complete callback starts apply itself, and a
 * non-negative apply status marks all components uninstalled.
 */
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Installer.Base.Workflow.Actions;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Installer.Bootstrapper.Workflow.Actions.Interfaces;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Interfaces;
using InstallerBL.Application.Interfaces.Bootstrapper;
using InstallerNetLib.CustomActions;
using InstallerNetLib.Definitions;
using InstallerNetLib.Logging;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.LowLevelErrors;
using InstallerBL.Application.Metadata.Catalogs.Product.UseCases;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using System;

namespace InstallerBL.Application.Bootstrapper.ProductBootstrapper.Installer.Bootstrapper.Workflow.Actions
{
    public class UninstallBootstrapperWorkflowController : WorkflowController, IUninstallBootstrapperWorkflowController
    {
        public UninstallBootstrapperWorkflowController(IErrorManagerEvents errorManagerEvents,
            IInstallerEngineController engine) : base(engine)
        {
            ErrorManagerEvents = errorManagerEvents;
        }

        /// <summary>
        /// Set only by UninstallDeprecatedProductBootstrapper and cleared nowhere in this class, so
        /// once it is set, every later Uninstall on the same instance also skips the request files
        /// and uses the polling wait.
        /// </summary>
        bool UninstallingDeprecatedProductBootstrapper { get; set; }
        /// <summary>
        /// Raised by OnApplyCompleteEvent in deprecated mode only; the overridden wait loop stops
        /// as soon as it sees it.
        /// </summary>
        bool UninstallBootstrapperApplyCompleted { get; set; }
        IErrorManagerEvents ErrorManagerEvents { get; }

        public bool Uninstall()
        {
            return UninstallInternal();
        }

        /// <summary>
        /// resultCode is read from FinalResult after Uninstall returns; if apply never completed,
        /// for example because an exception occurred first, it keeps whatever value FinalResult
        /// already held.
        /// </summary>
        public bool UninstallDeprecatedProductBootstrapper(out int resultCode)
        {
            UninstallingDeprecatedProductBootstrapper = true;
            var result = Uninstall();
            resultCode = FinalResult;
            return result;
        }

        bool UninstallInternal()
        {
            var methodName = MethodBase.GetCurrentMethod()?.Name;
            var result = false;
            try
            {
                LogMessageMethodCalled(methodName);

                Engine.SetActualEngineState(LaunchAction.Uninstall);
                ApplyComplete = false;

                Detect();

                var deserializationOk = DeserializeProducts();
                LogMessageDeserializationResult(methodName, deserializationOk);

                // Deprecated mode presets success so that the plan and apply below still run
                // without any request file.
                if (UninstallingDeprecatedProductBootstrapper)
                {
                    result = true;
                }
                else
                {
                    result = CreateUninstallRequestFiles();
                }

                // The method returns true when the request files were written or skipped and no
                // exception followed; the apply status itself is exposed only through FinalResult.
                if (result)
                {
                    StartUninstalling();
                    WaitUntilApplyCompleted(InstallerConstants.MaxBootstrapperApplyUninstallWaitTimeInMs);
                }
                else
                {
                    LogErrorCreateUninstallRequestFilesFailed(methodName);
                }
            }
            catch (Exception ex)
            {
                LogException(methodName, ex);
            }
            finally
            {
                Engine?.ActionCompleted();
            }

            return result;
        }

        protected override void WaitUntilApplyCompleted(long timeoutInMs)
        {
            if (UninstallingDeprecatedProductBootstrapper)
            {
                // Polls instead of calling the base wait. The sleep comes before the check, so at
                // least one time slice always passes. For example, a 1000 ms timeout with a 100 ms
                // slice allows about ten checks before the loop gives up without an error.
                var stopwatch = Stopwatch.StartNew();
                do
                {
                    Thread.Sleep(InstallerConstants.TimeSliceInMs);
                    if (UninstallBootstrapperApplyCompleted) break;
                } while (stopwatch.ElapsedMilliseconds < timeoutInMs);
            }
            else
            {
                base.WaitUntilApplyCompleted(timeoutInMs);
            }
        }

        protected override void OnApplyCompleteEvent(object sender, ApplyCompleteEventArgs e)
        {
            // Base handling runs first, so the flag is raised only after it has finished.
            base.OnApplyCompleteEvent(sender, e);
            if (UninstallingDeprecatedProductBootstrapper)
                UninstallBootstrapperApplyCompleted = true;
        }

        bool DeserializeProducts() => DeserializeProducts(LaunchAction.Uninstall);


        void StartUninstalling()
        {
            PlanComplete = false;
            ApplyComplete = false;

            Engine.RegisterPlanEvents();
            Engine.RegisterApplyCompleteEvent();
            // Apply starts from inside this callback as soon as planning ends, after the plan
            // events are unregistered. PlanComplete is set only afterwards, so
            // WaitUntilPlanCompleted below returns with apply already under way.
            Engine.PlanComplete += (sender, args) =>
            {
                Engine.UnregisterPlanEvents();

                Engine.ApplyAction();
                PlanComplete = true;
            };
            Engine.ApplyComplete += (sender, args) =>
            {
                Engine.UnregisterApplyCompleteEvent();
                FinalResult = args.Status;

                // Status is an HRESULT-style code: zero or a positive value marks all components
                // as uninstalled, while a negative failure code leaves their recorded state
                // untouched.
                if (args.Status >= 0) Engine.MarkAllComponentsAsUninstalled();

                ApplyComplete = true;
            };

            Plan(LaunchAction.Uninstall);
            WaitUntilPlanCompleted();
        }

        public void Plan() => Plan(LaunchAction.Uninstall);

        public bool CreateBootstrapperUninstallRequestFile()
        {
            var result = false;
            try
            {
                LogMessageStartPrepareUninstallRequestFile(MethodBase.GetCurrentMethod()?.Name);
                // The file name comes from the engine's InstallerCompactName, and the bundle
                // display name is written into the file; any exception is logged and the method
                // returns false.
                var serializer = new RequestFileSerializer();

                var requestFilename = FindRequestFilename();
                var bundleName = Engine.BundleDisplayName;
                result = serializer.CreateUninstallRequestFile(requestFilename, bundleName, string.Empty, Engine.InstallerCompactName);

                LogMessageFinishedCreateUninstallRequestFile(MethodBase.GetCurrentMethod()?.Name, requestFilename);
            }
            catch (Exception ex)
            {
                LogException(MethodBase.GetCurrentMethod()?.Name, ex);
            }

            return result;
        }

        string FindRequestFilename()
        {
            var compactVersion = Engine.InstallerCompactName;
            return CustomActionsHelper.GetBootstrapperRequestFileName(compactVersion);
        }

        public bool CreateUninstallRequestFiles()
        {
            var result = false;
            var useCaseProductList = new List<UseCaseProduct>();

            var installedProducts = Engine?.BootstrapperInstaller?.InstalledProducts;
            // A null installed-products list returns false at once, which UninstallInternal logs
            // as a request-file failure. Installers without a UseCaseProduct are left out, so an
            // empty list still leads to the bundle file alone.
            if (installedProducts != null)
            {
                foreach (var productInstaller in installedProducts)
                {
                    var useCaseProduct = productInstaller.UseCaseProduct;
                    if (useCaseProduct != null) useCaseProductList.Add(useCaseProduct);
                }

                LogMessageCreateUninstallRequestFile(MethodBase.GetCurrentMethod()?.Name, useCaseProductList);

                result = CreateUninstallRequestFile(useCaseProductList);
            }

            return result;
        }

        bool CreateUninstallRequestFile(List<UseCaseProduct> useCaseProductList)
        {
            var methodName = MethodBase.GetCurrentMethod()?.Name;
            var result = false;

            // Short-circuit: the bundle request file is attempted only when the engine reports the
            // bundle as installed; otherwise nothing is written and a warning is logged.
            if (Engine.IsBundleInstalled && CreateBootstrapperUninstallRequestFile())
            {
                if (useCaseProductList != null)
                {
                    result = true;

                    // Stops at the first product whose file cannot be written. Example: with A, B
                    // and C where B fails, A's file stays written, the error is raised for B, C is
                    // never tried, and the method returns false.
                    foreach (var useCaseProduct in useCaseProductList)
                    {
                        if (Engine.FindProductInstaller(useCaseProduct).CreateUninstallRequestFile()) continue;

                        InvokeCanNotWriteRequestFileErrorEvent(methodName, useCaseProduct);
                        result = false;
                        break;
                    }
                }
                else
                {
                    InvokeProductListNotDefinedErrorEvent(methodName);
                }
            }
            else
            {
                LogMessageBundleNotInstalled(methodName);
            }

            return result;
        }


        #region log

        void LogMessageMethodCalled(string methodName)
        {
            WixLogger.Info(GetClassMethodInfo(methodName), "Uninstall Bootstrapper begin ");
        }

        void LogMessageDeserializationResult(string methodName, bool deserializationOk)
        {
            WixLogger.Info(GetClassMethodInfo(methodName), $"DeserializationOk = {deserializationOk}");
        }

        void LogMessageStartPrepareUninstallRequestFile(string methodName)
        {
            WixLogger.Info(GetClassMethodInfo(methodName), "Start prepare CA UninstallRequest file");
        }

        void LogMessageFinishedCreateUninstallRequestFile(string methodName, string requestFilename)
        {
            WixLogger.Info(GetClassMethodInfo(methodName), $"Finished prepare CA Request file '{requestFilename}'");
        }

        void LogMessageCreateUninstallRequestFile(string methodName, List<UseCaseProduct> useCaseProducts)
        {
            WixLogger.Info(GetClassMethodInfo(methodName), $"create uninstall request file for products count = {useCaseProducts?.Count}!");
        }


        void LogMessageBundleNotInstalled(string methodName)
        {
            WixLogger.Warning($"{GetClassMethodInfo(methodName)}: - bundle not installed!");
        }

        void LogErrorCreateUninstallRequestFilesFailed(string methodName)
        {
            WixLogger.Error($"{GetClassMethodInfo(methodName)}: Uninstall failed, reason: create uninstall request files!'");
        }

        void LogException(string methodName, Exception exception)
        {
            WixLogger.Exception(GetClassMethodInfo(methodName), exception);
        }

        void InvokeProductListNotDefinedErrorEvent(string methodName)
        {
            var message = GetClassMethodInfo(methodName);
            // Reported as an error event through IErrorManagerEvents rather than only logged, with
            // the class and method prefix in the message.
            ErrorManagerEvents.Error(
                this,
                DaltelixErrors.ProductListNotDefined,
                $"{message}: Product list is not defined!");
        }

        void InvokeCanNotWriteRequestFileErrorEvent(string methodName, UseCaseProduct useCaseProduct)
        {
            var message = GetClassMethodInfo(methodName);
            ErrorManagerEvents.Error(
                this,
                DaltelixErrors.CanNotWriteRequestFile,
                $"{message}: Product {useCaseProduct.UniqueId} uninstall file cannot be created!");
        }

        #endregion
    }

}
