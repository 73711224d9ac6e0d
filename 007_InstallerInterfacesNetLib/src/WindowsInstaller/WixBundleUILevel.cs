namespace InstallerInterfacesNetLib.WindowsInstaller
{
    /// <summary>
    /// Burn's WixBundleUILevel variable: the Windows Installer UI levels.
    /// </summary>
    public enum WixBundleUILevel
    {
        Unknown = 0,
        None = 2,
        Basic = 3,
        Reduced = 4,
        Full = 5
    }
}
