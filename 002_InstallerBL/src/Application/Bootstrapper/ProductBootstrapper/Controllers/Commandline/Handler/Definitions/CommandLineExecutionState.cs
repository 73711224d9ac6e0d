/*
 * Execution states of a command-line run, defined by name with default enum values.
 */
namespace InstallerBL.Application.Bootstrapper.ProductBootstrapper.Controllers.Commandline.Handler.Definitions
{
    public enum CommandLineExecutionState
    {
        Started,
        Finished,
        CustomCommandsExecuted
    }
}
