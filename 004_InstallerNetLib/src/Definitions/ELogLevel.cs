namespace InstallerNetLib.Definitions
{
  /// <summary>
  /// How much detail is logged, ordered from None upward.
  /// </summary>
  public enum ELogLevel
  {
    None = 0,
    Standard,
    Detailed
  }
}
