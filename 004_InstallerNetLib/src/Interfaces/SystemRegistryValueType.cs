namespace InstallerNetLib.Interfaces
{
  // We do not use 'RegistryValueKind' because 'SystemRegistryValueType' is a platform independent replacement for the .NET 
  // type 'RegistryValueKind'.
  public enum SystemRegistryValueType
  {
    /// <summary>
    /// None is -1 and separate from Unknown, which is 0; the other numbers line up with
    /// RegistryValueKind.
    /// </summary>
    None          = -1,             // No data type.
    Unknown       = 0,              // An unsupported registry data type.
    String        = 1,              // A null-terminated string. It will be either Unicode or ANSI, depending on the character set of the operating system.
    ExpandString  = 2,              // A null-terminated string that contains unexpanded references to environment variables that are expanded when the value is retrieved.
    Binary        = 3,              // A binary format.
    /// <summary>
    /// RegistryUseCaseInfo writes its per use case flags and EstimatedSize as this type.
    /// </summary>
    DWord         = 4,              // A 32-bit number.
    MultiString   = 7,              // A series of null-terminated strings.
    QWord         = 11              // A 64-bit number.
  }
}
