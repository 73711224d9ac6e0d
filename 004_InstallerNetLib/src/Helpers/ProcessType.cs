/*
 * Classifies a process; Unknown is zero, and the two other kinds follow as 1 and 2.
 */
namespace InstallerNetLib.Helpers
{
  public enum ProcessType
  {
    Unknown = 0,
    NonDravovanInstallerProcess,
    DravovanManagedInstallerProcess
  }
}
