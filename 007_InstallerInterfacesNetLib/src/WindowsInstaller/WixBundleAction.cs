namespace InstallerInterfacesNetLib.WindowsInstaller
{
    /// <summary>
    /// Burn's WixBundleAction variable, in the engine's action order.
    /// </summary>
    public enum WixBundleAction
    {
        Unknown = 0,
        Help,
        Layout,
        Uninstall,
        Cache,
        Install,
        Modify,
        Repair,
        UpdateReplace,
        UpdateReplaceEmbedded
    }
}
