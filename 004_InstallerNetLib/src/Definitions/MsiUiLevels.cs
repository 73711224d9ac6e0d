/*
 * Enumerates MSI user interface levels; Unknown is zero, the others carry explicit values, and 1
 * is not named.
 */
namespace InstallerNetLib.Definitions
{
  public enum MsiUiLevels
  {
    Unknown = 0,
    Silent = 2,
    Basic = 3,
    Reduced = 4,
    Full = 5
  }
}
