namespace InstallerInterfacesNetLib.WindowsInstaller
{
    /// <summary>
    /// Burn's variables of one type, by name.
    /// </summary>
    public interface IEngineVariables<T>
    {
        T this[string name] { get; set; }
        T Get(string name);
        void Set(string name, T value);
        bool Contains(string name);
        void Add(string name, T value);
    }
}
