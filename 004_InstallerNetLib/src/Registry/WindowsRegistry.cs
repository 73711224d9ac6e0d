/*
 * Maps ISystemRegistry calls onto Microsoft.Win32.RegistryKey. Each call opens the base key of the
 * requested hive in the 64-bit view, then opens or creates the subkey below it. The result goes
 * through WindowsRegistryKey.Wrap, so a subkey that does not exist comes back as null rather than
 * as a wrapper.
 */
using System;
using Microsoft.Win32;
using InstallerNetLib.Interfaces;

namespace InstallerNetLib.Registry
{
    /// <summary>
    /// ISystemRegistry over Microsoft.Win32.RegistryKey, in the 64-bit view where the system has one.
    /// </summary>
    public class WindowsRegistry : ISystemRegistry
    {
        public ISystemRegistryKey OpenSubKey(SystemRegistryRootKey rootKey, string path)
        {
            // The two-argument form opens the key read-only.
            return OpenSubKey(rootKey, path, false);
        }

        public ISystemRegistryKey OpenSubKey(SystemRegistryRootKey rootKey, string path, bool writable)
        {
            return WindowsRegistryKey.Wrap(OpenBaseKey(rootKey).OpenSubKey(path, writable));
        }

        public ISystemRegistryKey CreateSubKey(SystemRegistryRootKey rootKey, string path)
        {
            // RegistryKey.CreateSubKey opens the key if it exists and creates it otherwise, with
            // write access in both cases.
            return WindowsRegistryKey.Wrap(OpenBaseKey(rootKey).CreateSubKey(path));
        }

        private static RegistryKey OpenBaseKey(SystemRegistryRootKey rootKey)
        {
            switch (rootKey)
            {
                case SystemRegistryRootKey.LocalMachine: return RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
                case SystemRegistryRootKey.CurrentUser: return RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Registry64);
                case SystemRegistryRootKey.ClassesRoot: return RegistryKey.OpenBaseKey(RegistryHive.ClassesRoot, RegistryView.Registry64);
                case SystemRegistryRootKey.Users: return RegistryKey.OpenBaseKey(RegistryHive.Users, RegistryView.Registry64);
                case SystemRegistryRootKey.PerformanceData: return RegistryKey.OpenBaseKey(RegistryHive.PerformanceData, RegistryView.Registry64);
                case SystemRegistryRootKey.CurrentConfig: return RegistryKey.OpenBaseKey(RegistryHive.CurrentConfig, RegistryView.Registry64);
                case SystemRegistryRootKey.DynData: return RegistryKey.OpenBaseKey(RegistryHive.DynData, RegistryView.Registry64);
            }
            // A SystemRegistryRootKey value outside the cases above, for example one cast from an
            // int, ends here.
            throw new ArgumentException($"No hive for '{rootKey}'.", nameof(rootKey));
        }
    }
}
