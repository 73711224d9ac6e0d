namespace InstallerBL.Application.Bootstrapper.ProductBootstrapper.Controllers.Commandline.Interpreter.Commands.Model
{
    /// <summary>
    /// Serialized states of the installation state file.
    /// </summary>
    public enum EProductStatus
    {
        Installed,
        Available
    }

    public enum EUseCaseStatus
    {
        Installed,
        Available
    }

    public enum EFeatureStatus
    {
        Installed,
        NotInstalled
    }
}
