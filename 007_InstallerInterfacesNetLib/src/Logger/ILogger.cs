namespace InstallerInterfacesNetLib.Logger
{
    /// <summary>
    /// The log that the installer's error handling writes to.
    /// </summary>
    public interface ILogger
    {
        void Print(string msg);
        void Error(string msg);
    }
}
