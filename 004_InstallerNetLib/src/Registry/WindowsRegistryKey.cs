/*
 * Forwards each ISystemRegistryKey member to one RegistryKey. Calls that return a subkey go
 * through Wrap, so callers get null for a missing key, as RegistryKey gives it. Close and Dispose
 * act on the wrapped key itself.
 */
using System.Security.AccessControl;
using Microsoft.Win32;
using InstallerNetLib.Interfaces;

namespace InstallerNetLib.Registry
{
    /// <summary>
    /// ISystemRegistryKey over a Microsoft.Win32.RegistryKey.
    /// </summary>
    public class WindowsRegistryKey : ISystemRegistryKey
    {
        private readonly RegistryKey _key;

        /// <summary>
        /// Only Wrap builds instances and it never passes null, so _key is never null.
        /// </summary>
        private WindowsRegistryKey(RegistryKey key)
        {
            _key = key;
        }

        /// <summary>
        /// A missing key stays null, as RegistryKey.OpenSubKey gives it.
        /// </summary>
        internal static ISystemRegistryKey Wrap(RegistryKey key)
        {
            return key == null ? null : new WindowsRegistryKey(key);
        }

        public int SubKeyCount => _key.SubKeyCount;
        public int ValueCount => _key.ValueCount;
        /// <summary>
        /// RegistryKey.Name is the full path including the hive, such as
        /// "HKEY_CURRENT_USER\Software".
        /// </summary>
        public string Path => _key.Name;

        public ISystemRegistryKey CreateSubKey(string path) => Wrap(_key.CreateSubKey(path));
        public ISystemRegistryKey OpenSubKey(string path) => Wrap(_key.OpenSubKey(path));
        public ISystemRegistryKey OpenSubKey(string path, bool writable) => Wrap(_key.OpenSubKey(path, writable));

        public object GetValue(string name) => _key.GetValue(name);
        /// <summary>
        /// Without a kind, RegistryKey picks the kind from the value's .NET type; the uint
        /// conversion is made only in the overload below.
        /// </summary>
        public void SetValue(string name, object value) => _key.SetValue(name, value);
        /// <summary>
        /// RegistryKey takes a DWORD as int: a uint above int.MaxValue is handed on with the same bits.
        /// </summary>
        public void SetValue(string name, object value, SystemRegistryValueType valueKind) => _key.SetValue(name, value is uint dword ? unchecked((int)dword) : value, (RegistryValueKind)valueKind);
        public void DeleteValue(string name) => _key.DeleteValue(name);
        /// <summary>
        /// RegistryKey.DeleteSubKey throws when the subkey has subkeys of its own, and, in this
        /// overload, when it is missing.
        /// </summary>
        public void DeleteSubKey(string subkey) => _key.DeleteSubKey(subkey);
        public void DeleteSubKey(string subkey, bool throwOnMissingSubKey) => _key.DeleteSubKey(subkey, throwOnMissingSubKey);

        public void Close() => _key.Close();
        public void Dispose() => _key.Dispose();
        public string[] GetSubKeyNames() => _key.GetSubKeyNames();
        public string[] GetValueNames() => _key.GetValueNames();
        public SystemRegistryValueType GetValueKind(string name) => (SystemRegistryValueType)_key.GetValueKind(name);

        public RegistrySecurity GetAccessControl() => _key.GetAccessControl();
        public void SetAccessControl(RegistrySecurity registrySecurity) => _key.SetAccessControl(registrySecurity);
    }
}
