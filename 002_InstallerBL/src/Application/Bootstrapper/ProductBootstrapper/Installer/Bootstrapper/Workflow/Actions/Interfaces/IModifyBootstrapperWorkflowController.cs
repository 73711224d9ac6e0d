/*
 * Contract for the modify workflow, which exposes only a plan step.
 */
namespace InstallerBL.Application.Bootstrapper.ProductBootstrapper.Installer.Bootstrapper.Workflow.Actions.Interfaces
{
    public interface IModifyBootstrapperWorkflowController
    {
        void Plan();
    }
}
