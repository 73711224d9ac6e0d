/*
 * Contract for the install workflow: a plan step, an install step that reports success, and a
 * start event.
 */
using System;

namespace InstallerBL.Application.Bootstrapper.ProductBootstrapper.Installer.Bootstrapper.Workflow.Actions.Interfaces
{
    public interface IInstallBootstrapperWorkflowController
    {
        event EventHandler InstallationStarting;

        void Plan();

        bool Install();
    }
}
