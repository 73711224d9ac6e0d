/*
 * Produces a layout of the bundle: it plans and applies with LaunchAction.Layout through the
 * engine, waiting after each step, and then prepares the target layout folder. After applying, the
 * folder that the media reader reports gets a layout-mode file, and full-control rights on itself
 * and all of its contents. Layout returns true only when the final apply status is zero. Any
 * exception is logged and yields false, and the engine is told that the action completed in every
 * case.
 */
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Installer.Base.Workflow.Actions;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Installer.Bootstrapper.Workflow.Actions.Interfaces;
using InstallerBL.Application.Interfaces.Bootstrapper;
using InstallerBL.Application.Metadata.Interfaces;
using InstallerNetLib.Definitions;
using InstallerNetLib.FileSystem;
using InstallerNetLib.Logging;
using System.Security.AccessControl;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using System;

namespace InstallerBL.Application.Bootstrapper.ProductBootstrapper.Installer.Bootstrapper.Workflow.Actions
{
    public class LayoutBootstrapperWorkflowController : WorkflowController, ILayoutBootstrapperWorkflowController
    {
        public LayoutBootstrapperWorkflowController(IInstallerEngineController engine, IMediaReader mediaReader) : base(engine)
        {
            MediaReader = mediaReader;
        }

        private IMediaReader MediaReader { get; }


        public void Plan() => Plan(LaunchAction.Layout);

        public bool Layout()
        {
            bool result = false;
            try
            {
                ApplyComplete = false;
                Engine.SetActualEngineState(LaunchAction.Layout);
                RegisterPlanEvents();
                StartLayoutPlanning();
                WaitUntilPlanCompleted();
                RegisterApplyEvents();
                StartLayouting();
                // Uses the product-level apply wait limit, not the bootstrapper limits that the
                // install and uninstall controllers use.
                WaitUntilApplyCompleted(InstallerConstants.MaxProductApplyWaitTimeInMs);
                // Runs whatever the apply status, so the folder is prepared even for a layout that
                // then returns false.
                PostProcessLayoutFolder();
                if (FinalResult == 0)
                    result = true;
            }
            catch (Exception ex)
            {
                WixLogger.Exception(GetType().Name + " - Layout", ex);
            }
            finally
            {
                Engine?.ActionCompleted();
            }

            return result;
        }

        private void PostProcessLayoutFolder()
        {
            var layoutPath = MediaReader.GetTargetLayoutDirectory();
            MediaReader.AddLayoutModeFileToDirectory(layoutPath);
            FileAccessRightsHelper.AddRightsToDirectoryRecursive(layoutPath, FileSystemRights.FullControl);
        }

        void StartLayouting()
        {
            Engine.ApplyAction();
        }

        void StartLayoutPlanning()
        {
            Engine.PlanAction(LaunchAction.Layout);
        }
    }
}
