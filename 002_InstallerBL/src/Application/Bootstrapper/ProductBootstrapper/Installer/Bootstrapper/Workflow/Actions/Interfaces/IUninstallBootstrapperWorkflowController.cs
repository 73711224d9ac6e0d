/*
 * Contract for the uninstall workflow, including removal of a deprecated bootstrapper with a
 * result code.
 */
namespace InstallerBL.Application.Bootstrapper.ProductBootstrapper.Installer.Bootstrapper.Workflow.Actions.Interfaces
{
    public interface IUninstallBootstrapperWorkflowController
    {
        void Plan();

        bool Uninstall();

        bool UninstallDeprecatedProductBootstrapper(out int resultCode);
    }
}
