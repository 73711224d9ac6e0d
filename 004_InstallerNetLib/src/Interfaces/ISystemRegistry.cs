/*
 * Opens or creates registry keys under a root key, returning ISystemRegistryKey objects that the
 * caller disposes.
 */
namespace InstallerNetLib.Interfaces
{
  public interface ISystemRegistry
  {
    ISystemRegistryKey OpenSubKey(SystemRegistryRootKey rootKey, string path);

    ISystemRegistryKey OpenSubKey(SystemRegistryRootKey rootKey, string path, bool writable);

    ISystemRegistryKey CreateSubKey(SystemRegistryRootKey rootKey, string path);
  }
}
