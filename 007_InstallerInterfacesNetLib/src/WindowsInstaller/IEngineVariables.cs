namespace InstallerInterfacesNetLib.WindowsInstaller
{
    /// <summary>
    /// Burn's variables of one type, by name.
    /// </summary>
    public interface IEngineVariables<T>
    {
        T this[string name] { get; set; }
        bool Contains(string name);
        void Add(string name, T value);
    }
}
