namespace InstallerInterfacesNetLib.WindowsInstaller
{
    /// <summary>
    /// The bundle's command line, read one argument after the other.
    /// </summary>
    public interface ICommandLine
    {
        bool EndOfArguments { get; }
        string GetNext();
    }
}
