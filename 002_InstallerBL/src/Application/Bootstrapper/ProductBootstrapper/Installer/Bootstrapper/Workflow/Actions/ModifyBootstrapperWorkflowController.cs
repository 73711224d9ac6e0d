/*
 * Binds the WorkflowController planning to LaunchAction.Modify through a parameterless Plan; it
 * defines no apply or wait sequence of its own.
 */
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Installer.Base.Workflow.Actions;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Installer.Bootstrapper.Workflow.Actions.Interfaces;
using InstallerBL.Application.Interfaces.Bootstrapper;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;


namespace InstallerBL.Application.Bootstrapper.ProductBootstrapper.Installer.Bootstrapper.Workflow.Actions
{
    public class ModifyBootstrapperWorkflowController : WorkflowController, IModifyBootstrapperWorkflowController
    {
        public ModifyBootstrapperWorkflowController(IInstallerEngineController engine) : base(engine)
        {
        }


        /// <summary>
        /// Lets callers holding the modify interface start planning without naming the launch
        /// action.
        /// </summary>
        public void Plan() => Plan(LaunchAction.Modify);
    }
}
