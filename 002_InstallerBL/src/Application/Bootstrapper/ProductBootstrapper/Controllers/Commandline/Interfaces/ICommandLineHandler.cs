using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Controllers.Commandline.Handler.Messages;

namespace InstallerBL.Application.Bootstrapper.ProductBootstrapper.Controllers.Commandline.Interfaces
{
    /// <summary>
    /// Runs the parsed command line: its own commands first, then the launch action.
    /// </summary>
    public interface ICommandLineHandler
    {
        CommandLineErrorMessageEndpoint ErrorMessageEndPoint { get; set; }

        bool IsAdminMode { get; set; }

        void Prepare();

        string GetFirstProductUniqueId();

        void Execute();

        bool NeedsInstallEngine();

        void ExecuteAction();
    }
}
