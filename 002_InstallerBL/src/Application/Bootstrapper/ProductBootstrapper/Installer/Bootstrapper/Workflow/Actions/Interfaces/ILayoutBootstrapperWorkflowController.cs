/*
 * Contract for the layout workflow: plan, then lay out, reporting success.
 */
namespace InstallerBL.Application.Bootstrapper.ProductBootstrapper.Installer.Bootstrapper.Workflow.Actions.Interfaces
{
    public interface ILayoutBootstrapperWorkflowController
    {
        void Plan();

        bool Layout();
    }
}
