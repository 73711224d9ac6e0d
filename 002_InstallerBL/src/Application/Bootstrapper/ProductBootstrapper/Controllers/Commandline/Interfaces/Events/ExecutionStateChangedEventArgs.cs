/*
 * Carries the new command-line execution state to ExecutionStateChanged subscribers on every
 * assignment of the handler's state.
 */
namespace InstallerBL.Application.Bootstrapper.ProductBootstrapper.Controllers.Commandline.Interfaces.Events
{
    using System;
    using Commandline.Handler.Definitions;

    public class ExecutionStateChangedEventArgs : EventArgs
    {
        public CommandLineExecutionState State { get; set; }
    }
}
