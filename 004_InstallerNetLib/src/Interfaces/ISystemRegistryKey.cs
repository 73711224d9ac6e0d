/*
 * Wraps one open registry key: subkeys, values typed through SystemRegistryValueType, and access
 * control. Keys it returns are disposable, and RegistryUseCaseInfo disposes each one with using.
 */
using System;
using System.Security.AccessControl;


namespace InstallerNetLib.Interfaces
{
  public interface ISystemRegistryKey : IDisposable
  {
    int      SubKeyCount         { get; }
    int      ValueCount          { get; }
    string   Path                { get; }

    ISystemRegistryKey CreateSubKey(string path);
    ISystemRegistryKey OpenSubKey(string path);
    ISystemRegistryKey OpenSubKey(string path, bool writable);

    object   GetValue(string name);
    void     SetValue(string name, object value);
    /// <summary>
    /// RegistryUseCaseInfo uses this overload to force DWord and String types on its values.
    /// </summary>
    void     SetValue(string name, object value, SystemRegistryValueType valueKind);
    void     DeleteValue(string name);
    void     DeleteSubKey(string subkey);
    void     DeleteSubKey(string subkey, bool throwOnMissingSubKey);

    void     Close();
    string[] GetSubKeyNames();
    string[] GetValueNames();
    SystemRegistryValueType GetValueKind(string name);

    RegistrySecurity GetAccessControl();
    void             SetAccessControl(RegistrySecurity registrySecurity);
  }
}
