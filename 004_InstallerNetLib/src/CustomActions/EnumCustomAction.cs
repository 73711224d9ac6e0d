/*
 * Names the custom actions; InstallProducts is zero and the rest count up from it.
 */
namespace InstallerNetLib.CustomActions
{
  public enum EnumCustomAction
  {
    InstallProducts = 0,
    ModifyProducts,
    UninstallProducts,
    LaunchApp
  }
}
