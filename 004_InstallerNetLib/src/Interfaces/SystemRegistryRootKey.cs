namespace InstallerNetLib.Interfaces
{
  /// <summary>
  /// Undefined is 0, so a default value selects no hive.
  /// </summary>
  public enum SystemRegistryRootKey
  {
    // ReSharper disable InconsistentNaming
    Undefined                      = 0,

    /// <summary>Contains configuration data for the local machine.</summary>
    LocalMachine                   = 1,
    /// <summary>
    /// Contains information about the current user preferences for an application. The keys 
    /// are linked to the keys under <see cref="Users"/> for the current user.
    /// </summary>
    CurrentUser                    = 2,
    /// <summary>Contains information about types (including CLSIDs) and their properties.</summary>
    ClassesRoot                    = 3,
    /// <summary>Contains information about the user profiles and the default user configuration.</summary>
    Users                          = 4,
    /// <summary>Contains dynamic performance data.</summary>
    PerformanceData                = 5,
    /// <summary>Contains hardware configuration data that is not specific to a user.</summary>
    CurrentConfig                  = 6,
    /// <summary>Contains dynamic registry data.</summary>
    DynData                        = 7
    // ReSharper restore InconsistentNaming
  }
}
