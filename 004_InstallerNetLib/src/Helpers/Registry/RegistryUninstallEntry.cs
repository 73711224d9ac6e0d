using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Security.Principal;

using InstallerNetLib.CustomActions;
using InstallerNetLib.Definitions;
using InstallerNetLib.Interfaces;
using InstallerNetLib.Logging;

namespace InstallerNetLib.Helpers.Registry
{
    /// <summary>
    /// Builds on RegistryHelper, whose SystemRegistry, GetUninstallRegPath and key-name helpers it
    /// uses. It keeps no state besides constants, so each call reads the registry afresh.
    /// </summary>
    public class RegistryUninstallEntry : RegistryHelper
    {
        // Bundle upgrade code of the overall installer bundle, registered under uninstall in ADD/REMOVE programs
        private const string InstallerBundleUpgradeCode = "{4BA17CBE-647C-47E0-9CBE-154626735A6E}";
        // Bundle upgrade code of bundle in ADD/REMOVE programs for determination if upgradable
        private const string ProductBundleUpgradeCode = "{3BC096EA-5EF0-4C60-9A64-19F9F1E82261}";
        /// <summary>
        /// Value name that holds a bundle's upgrade code in an uninstall entry. Scans compare it
        /// against the two upgrade codes above, and DisableProductBootstrapper rewrites it to hide
        /// a bundle from those scans.
        /// </summary>
        private const string BundleProviderUpgradeCodeKeyName = "BundleUpgradeCode";
        private const string BundleProviderKeyKeyName = "BundleProviderKey";
        private const string BundleCachePathKeyName = "BundleCachePath";
        private const string DisplayNameKeyValueName = "DisplayName";
        private const string BundleVersionKeyValueName = "BundleVersion";
        private const string VersionKeyValueName = "Version";
        private const string DependentsKeyName = "Dependents";
        /// <summary>
        /// Relative to HKLM. Each subkey here is treated as a product code key, whose Dependents
        /// child lists the bundle provider keys that depend on it.
        /// </summary>
        private const string DependenciesPath = @"SOFTWARE\Classes\Installer\Dependencies";
        private const string RunAsVerb = "runas";
        /// <summary>
        /// Passed as the writable flag when opening a Dependents key, so that a dependent subkey
        /// can be deleted from it.
        /// </summary>
        private const bool WriteAccess = true;

        /// <summary>
        /// Creates uninstall entry to SOFTWARE. Used to remove old bootstrapper version.
        /// </summary>
        /// <param name="baseData"></param>
        /// <returns></returns>
        public bool CreateUninstallEntry(WixInstallCustomActionData baseData)
        {
            // Stays false unless the uninstall key exists and the product entry was written. The
            // result of the installer bundle registration is only logged and is never returned.
            bool successful = false;
            try
            {
                string uninstallPath = RegistryHelper.GetUninstallRegPath();
                this.LogStartCreateUninstallEntry(baseData, uninstallPath);
                // Without the uninstall key nothing is written, and the method returns false after
                // logging the end.
                if (this.IsKeyExisting(uninstallPath))
                {
                    // register in uninstall registration of the bootstrapper
                    successful = this.WriteProductInformationToRegistry(baseData!);
                    // then register in uninstall registration the resulting installer so that it can be uninstalled again
                    this.RegisterInstallerBundleInformationToRegistry(baseData!);
                }
                // Reached only when no exception occurred in the steps above.
                this.LogEndCreateUninstallEntry();
            }
            catch (Exception e)
            {
                // An exception from either registration ends the method here with false. Because
                // both writes share one try, a throw during the product write also skips the
                // installer registration.
                this.LogException(e);
            }
            return successful;
        }


        /// <summary>
        /// Writes display name, version and path and installer registration to registry
        /// </summary>
        /// <param name="baseData"></param>
        /// <returns></returns>
        private bool WriteProductInformationToRegistry(WixInstallCustomActionData baseData)
        {
            bool successful = false;
            WixProductCustomActionData? data = baseData?.Product;
            // The product entry is written only if some uninstall entry carries this provider key
            // as BundleProviderKey and its BundleCachePath file exists on disk. That path becomes
            // the executable in the uninstall and modify commands.
            if (data != null && this.FindBundleCachePathFromBundleProviderKey(data.ProviderKey, out var bundleCachePath))
            {
                // write in registry uninstall entry (ADD/REMOVE programs) the product bundle version and path that will allow productbundle uninstall AND detection for upgrade
                var productKeyName = RegistryHelper.GetRegistryProductKeyName(baseData);
                // The key name comes from RegistryHelper. The writer creates the key under HKLM,
                // so an absent key is made rather than reported.
                successful = this.WriteBundleInformationInProductKey(productKeyName, data, bundleCachePath);
            }
            return successful;
        }

        /// <summary>
        /// Registers the overall installer version with its bundle cache path under the uninstall entry,
        /// so that the installer bundle can be uninstalled quietly.
        /// </summary>
        /// <param name="baseData"></param>
        private void RegisterInstallerBundleInformationToRegistry(WixInstallCustomActionData baseData)
        {
            string method = this.GetType().Name + "::" + MethodBase.GetCurrentMethod()?.Name;
            // The installer entry is located by the fixed installer upgrade code plus a
            // BundleVersion equal to InstallerVersion, so only the cache of the bundle with
            // exactly this version qualifies. With no match nothing is written.
            if (baseData != null && this.FindBundleCachePathFromBundleUpgradeCode(RegistryUninstallEntry.InstallerBundleUpgradeCode, baseData.InstallerVersion!, out var bundleCachePath))
            {
                // write in registry uninstall entry (ADD/REMOVE programs) the installer version and path that will allow installer bootstrapper uninstall
                var installerPath = RegistryHelper.GetUninstallRegPath();
                var installerKeyName = RegistryHelper.GetRegistryInstallerKeyName(baseData);
                if (!string.IsNullOrEmpty(installerPath) && !string.IsNullOrEmpty(installerKeyName))
                {
                    // Full path under HKLM; for example, uninstall path U and key name K give U\K.
                    string installerKeyPath = $@"{installerPath}\{installerKeyName}";
                    bool writeSuccess = this.WriteInstallerBundleInformationInProductKey(installerKeyPath, baseData, bundleCachePath);
                    SessionLogger.Print($"{method}  Registration done = {writeSuccess}");
                }
            }
        }

        /// <summary>
        /// Fills the product uninstall entry with the standard Add/Remove Programs values. It
        /// returns true only when the key could be created and data is present, and the using block
        /// disposes the key on every path.
        /// </summary>
        private bool WriteBundleInformationInProductKey(string productKeyName, WixProductCustomActionData? data, string bundleCachePath)
        {
            string method = this.GetType().Name + "::" + MethodBase.GetCurrentMethod()?.Name;
            bool success = false;
            // The only caller passes a path from FindBundleCachePathFromBundleProviderKey, which
            // is non-empty on success. An empty path would be written as the literal text null
            // inside the commands.
            if (string.IsNullOrEmpty(bundleCachePath))
            {
                bundleCachePath = "null";
            }
            using (ISystemRegistryKey? currentBundleProductKey = this.SystemRegistry.CreateSubKey(SystemRegistryRootKey.LocalMachine, productKeyName))
            {
                if (currentBundleProductKey != null && data != null)
                {
                    // DisplayIcon prefers an explicit icon path. Otherwise it points at icon index
                    // 0 of the cached bundle, so cache path P gives P,0.
                    string displayIcon = string.IsNullOrEmpty(data.AbsoluteDisplayIconPath) ? $"{bundleCachePath},0" : data.AbsoluteDisplayIconPath!;
                    SessionLogger.Print($"{method}  productKey = {currentBundleProductKey}, bundleCachePath = {bundleCachePath}");
                    currentBundleProductKey.SetValue(RegistryUninstallEntry.DisplayNameKeyValueName, data.ProductName ?? "", SystemRegistryValueType.String);
                    // "customer visible version", normally equal PUBLICVERSION
                    currentBundleProductKey.SetValue("DisplayVersion", data.ProductVersion ?? "", SystemRegistryValueType.String);
                    currentBundleProductKey.SetValue("DisplayIcon", displayIcon, SystemRegistryValueType.String);
                    currentBundleProductKey.SetValue("Publisher", data.Publisher, SystemRegistryValueType.String);
                    // EstimatedSize is written as a DWORD, so the long is first clamped by
                    // ConvertLongToUint.
                    currentBundleProductKey.SetValue("EstimatedSize", this.ConvertLongToUint(data.EstimatedSize), SystemRegistryValueType.DWord);
                    // A NoRepair value of 1 tells Add/Remove Programs not to offer a repair action
                    // for this entry.
                    currentBundleProductKey.SetValue("NoRepair", 1, SystemRegistryValueType.DWord);
                    currentBundleProductKey.SetValue("URLInfoAbout", data.UrlInfoAbout ?? "", SystemRegistryValueType.ExpandString);
                    // With cache path P and Uuid G the value becomes P /remove G /uninstall.
                    // ModifyPath below follows the same pattern with /add and /modify.
                    currentBundleProductKey.SetValue("UninstallString", $"{bundleCachePath} /remove {data.Uuid} /uninstall", SystemRegistryValueType.ExpandString);
                    currentBundleProductKey.SetValue("ModifyPath", $"{bundleCachePath} /add {data.Uuid} /modify", SystemRegistryValueType.ExpandString);
                    success = true;
                }
                else
                {
                    // Reached when the key could not be created or data is null. The case is only
                    // logged at debug level, and false is returned.
                    bool dataNull = data == null;
                    SessionLogger.Debug($"{method} dataNull = {dataNull}, bundleCachePath = {bundleCachePath}");
                }
            }
            return success;
        }

        /// <summary>
        /// Clamps the value to the DWORD range: 1024 stays 1024, while 5000000000 exceeds
        /// uint.MaxValue and becomes 4294967295.
        /// </summary>
        private uint ConvertLongToUint(long value)
        {
            uint uintValue = uint.MaxValue;
            if (value < uint.MaxValue)
            {
                uintValue = (uint)value;
            }
            return uintValue;
        }

        /// <summary>
        /// Writes only DisplayVersion and UninstallString into the installer entry under HKLM,
        /// creating the key if needed. It returns false when the key cannot be created or data is
        /// null.
        /// </summary>
        private bool WriteInstallerBundleInformationInProductKey(string installerKeyName, WixInstallCustomActionData? data, string bundleCachePath)
        {
            string method = this.GetType().Name + "::" + MethodBase.GetCurrentMethod()?.Name;
            bool success = false;
            using (ISystemRegistryKey? key = this.SystemRegistry.CreateSubKey(SystemRegistryRootKey.LocalMachine, installerKeyName))
            {
                if (key != null && data != null)
                {
                    SessionLogger.Print(method + "  Writing reg.key " + key.Path);
                    // "customer visible version", normally equal PUBLICVERSION
                    var installerVersion = data.InstallerVersion ?? "";
                    SessionLogger.Print(method + "  Writing reg.key value DisplayVersion = " + installerVersion);
                    key.SetValue("DisplayVersion", installerVersion, SystemRegistryValueType.String);
                    // The cache path is wrapped in quotes so that a path with spaces is read as
                    // one token; path P yields "P" /uninstall /quiet.
                    var uninstallString = $"\"{bundleCachePath}\" /uninstall /quiet";
                    SessionLogger.Print(method + "  Writing reg.key value UninstallString = " + uninstallString);
                    key.SetValue("UninstallString", uninstallString, SystemRegistryValueType.ExpandString);
                    success = true;
                }
            }
            return success;
        }

        /// <summary>
        /// Informs if all version are upgradable and that an upgrade is allowed to take place.
        /// </summary>
        /// <returns></returns>
        public bool IsAllInstalledProductBundlesUpgradable()
        {
            string method = this.GetType().Name + "::" + MethodBase.GetCurrentMethod()?.Name;
            // Starts true, so finding no versions (which makes the search return false) counts as
            // upgradable.
            bool result = true;
            if (this.FindProductBundleVersionsUnderDependencies(out var productBundleVersions) && productBundleVersions != null)
            {
                foreach (string productBundleVersion in productBundleVersions)
                {
                    // The loop does not stop at the first failure, so every version is checked and
                    // logged by IsProductBundleVersionUpgradable.
                    if (!this.IsProductBundleVersionUpgradable(productBundleVersion))
                    {
                        result = false;
                    }
                }
            }
            SessionLogger.Print($"{method} All Product{VersionKeyValueName}s is upgradable: {result}");
            return result;
        }

        /// <summary>
        /// Informs if all versions registered under uninstall are upgradable and that an upgrade is allowed to take place.
        /// </summary>
        /// <returns></returns>
        public bool IsAllRegisteredProductBundlesUpgradable()
        {
            string method = this.GetType().Name + "::" + MethodBase.GetCurrentMethod()?.Name;
            // Also true when no matching uninstall entry exists, since the search then succeeds
            // with an empty list.
            bool result = true;
            if (this.FindProductBundleVersionsUnderUninstall(out var productBundles) && productBundles != null)
            {
                foreach (var productBundle in productBundles)
                {
                    // Item1 is the BundleProviderKey and Item2 the BundleVersion of an entry
                    // collected by FindProductBundleVersionsUnderUninstall. An entry without a
                    // parsable version counts as upgradable.
                    if (!this.IsProductBundleVersionUpgradable(productBundle.Item2))
                    {
                        result = false;
                        SessionLogger.Print(method + " BundleProviderKey " + productBundle.Item1 + " under uninstall is not upgradable.");
                    }
                }
            }
            SessionLogger.Print($"{method} All Product{VersionKeyValueName}s under uninstall is upgradable: {result}");
            return result;
        }

        /// <summary>
        /// Finds the absolute filename path of the current process.
        /// </summary>
        /// <param name="fullPath"></param>
        /// <returns></returns>
        public bool FindCurrentProcessExecutableFullPath(out string fullPath)
        {
            string method = this.GetType().Name + "::" + MethodBase.GetCurrentMethod()?.Name;
            bool success = false;
            fullPath = string.Empty;
            // Takes the first executable name reported by ProcessTreeHelper for the current
            // process. If there is none, the name is empty and the method returns false.
            string filename = FindExecutableFilename();
            // GetCallingAssembly gives the assembly of the code that called this method, so the
            // base directory depends on the caller.
            string? fileLocation = Path.GetDirectoryName(Assembly.GetCallingAssembly().Location);
            if (!string.IsNullOrEmpty(fileLocation) && !string.IsNullOrEmpty(filename))
            {
                DirectoryInfo bin = new DirectoryInfo(fileLocation);
                // Goes two directory levels above the assembly's folder; an assembly folder a\b\c
                // yields a. If fewer than two parents exist, the method returns false with an
                // empty path.
                DirectoryInfo? productDir = bin.Parent?.Parent;
                if (productDir != null)
                {
                    fullPath = Path.Combine(productDir.FullName, filename);
                    SessionLogger.Print(method + " executable full path = '" + fullPath + "'");
                    success = true;
                }
            }
            return success;
        }

        public bool FindPostProcessorExecutableFullPath(out string fullPath)
        {
            bool success = false;
            fullPath = string.Empty;
            // Unlike FindCurrentProcessExecutableFullPath, this looks for the post processor in
            // the calling assembly's own folder.
            string? fileLocation = Path.GetDirectoryName(Assembly.GetCallingAssembly().Location);
            if (!string.IsNullOrEmpty(fileLocation))
            {
                // With assembly folder F the result is F combined with the post processor file
                // name from InstallerConstants. Whether the file exists is not checked.
                fullPath = Path.Combine(fileLocation, InstallerConstants.PostProcessorExecutableFileName);
                success = true;
            }
            return success;
        }

        /// <summary>
        /// Cleanup "not upgradable" Product/Exchange Bundles before install
        /// </summary>
        public void CleanupNotUpgradableProductBundles()
        {
            // Only bundles found under the uninstall key by the product bundle upgrade code are
            // considered. Each one whose version fails IsProductBundleVersionUpgradable is cleaned
            // up.
            if (this.FindProductBundleVersionsUnderUninstall(out var productBundles) && productBundles != null)
            {
                foreach (var productBundle in productBundles)
                {
                    if (!this.IsProductBundleVersionUpgradable(productBundle.Item2))
                    {
                        // Cleanup rewrites the entry's upgrade code, so a later scan such as
                        // IsAllRegisteredProductBundlesUpgradable no longer lists this bundle.
                        this.CleanupProductBundle(productBundle.Item1, productBundle.Item2);
                    }
                }
            }
        }

        /// <summary>
        /// Executes a new process and waits for it to be finished.
        /// </summary>
        /// <param name="fullPath"></param>
        /// <param name="arguments"></param>
        /// <param name="exitCode">The exit code of the new executable</param>
        /// <returns></returns>
        public bool TemporaryExecuteNewElevatedProcess(string fullPath, string arguments, out int exitCode)
        {
            bool success = false;
            // Stays -1 when no path is given and therefore no process is started.
            exitCode = -1;
            if (!string.IsNullOrEmpty(fullPath))
            {
                // The runas verb only takes effect with UseShellExecute set to true, which makes
                // Windows request elevation before starting the executable.
                ProcessStartInfo startInfo = new ProcessStartInfo
                {
                    UseShellExecute = true,
                    Arguments = arguments,
                    FileName = fullPath,
                    Verb = RunAsVerb
                };

                Process process = new Process();
                process.StartInfo = startInfo;
                // Exceptions from Start, for example when elevation is refused, are not caught
                // here and reach the caller.
                success = process.Start();
                // Blocks the caller until the process ends, so that ExitCode can be read on the
                // next line.
                process.WaitForExit(); // waits until finished.
                exitCode = process.ExitCode;
            }
            return success;
        }

        /// <summary>
        /// Checks if process is elevated, then with administrative rights.
        /// </summary>
        /// <returns></returns>
        public bool IsCurrentProcessElevated()
        {
            // Checks the current Windows token for the built-in Administrators role. Under UAC a
            // non-elevated administrator token does not report that role, so the result tells
            // whether the process is elevated.
            using (var identity = WindowsIdentity.GetCurrent())
            {
                WindowsPrincipal principal = new WindowsPrincipal(identity);              
                return principal.IsInRole(WindowsBuiltInRole.Administrator);
            }
        }

        /// <summary>
        /// Asks ProcessTreeHelper for the original executable names related to the current process,
        /// passing a fixed installer compact name and the product setup log file path. Only the
        /// first name is used, and an empty list gives an empty string.
        /// </summary>
        private static string FindExecutableFilename()
        {
            string filename = string.Empty;
            ProcessTreeInfo info = new ProcessTreeInfo();
            info.InstallerCompactName = "MotionInstaller";
            List<string> originalResponseFileNames = new List<string>();
            List<string> originalExecutableFileNames = new List<string>();
            ProcessTreeHelper.FindTemporaryFileNames(Process.GetCurrentProcess(), info, WixLogger.ProductSetupFilePath, ref originalResponseFileNames, ref originalExecutableFileNames);
            if (originalExecutableFileNames != null && originalExecutableFileNames.Count > 0)
            {
                filename = originalExecutableFileNames[0];
            }
            return filename;
        }

        /// <summary>
        /// Cleans up ProductBundle detection completly
        /// </summary>
        /// <remarks>
        /// We thus need to un-register our bundle installation under SOFTWARE\Classes\Installer\Dependencies\{...}
        ///        \Dependents
        /// BUT only the one corresponding to the given bundle provider key.
        /// </remarks>
        /// <param name="bundleProviderKey"></param>
        /// <param name="version"></param>
        private void CleanupProductBundle(string bundleProviderKey, string version)
        {
            string method = this.GetType().Name + "::" + MethodBase.GetCurrentMethod()?.Name;
            SessionLogger.Print(method + " Cleanup ProductBundle with BundleProviderKey " + bundleProviderKey + " " + version);
            try
            {
                // Opens the Dependencies key and lists its subkey names, one per product code. The
                // key stays open across the loop and is closed explicitly afterwards rather than
                // by a using block.
                this.FindAllProductCodeDependencies(out var dependenciesRegKey, out string[] productCodes);
                // now test for every productCodeKeyName and if found delete the dependent subfolder
                // Dependencies\{...}\Dependents\{bundle provider key}
                foreach (string productCodeKeyName in productCodes)
                {
                    // Only product codes whose Dependents key has a subkey named exactly like this
                    // provider key are touched, so other bundles' dependents stay registered.
                    if (this.IsBundleDependentOnProductCode(dependenciesRegKey!, bundleProviderKey, productCodeKeyName))
                    {
                        this.DeleteDependentRegistration(dependenciesRegKey!, bundleProviderKey, DependenciesPath, productCodeKeyName);
                    }
                }

                dependenciesRegKey!.Close();
                // Runs after the dependents are removed. Rewriting the upgrade code makes the
                // uninstall entry stop matching the product bundle upgrade code.
                this.DisableProductBootstrapper(bundleProviderKey);
            }
            catch (Exception e)
            {
                // Any failure in the scan, a delete or the disable step is logged and swallowed,
                // so one bundle's cleanup cannot stop the caller's loop over further bundles.
                SessionLogger.Exception($"{method ?? ""}", e);
            }
        }

        /// <summary>
        /// Disables bootstrapper to avoid detection as found Product to upgrade
        /// </summary>
        /// <param name="bundleProviderKey"></param>
        private void DisableProductBootstrapper(string bundleProviderKey)
        {
            string method = this.GetType().Name + "::" + MethodBase.GetCurrentMethod()?.Name;
            // Path of the bundle's own entry under the uninstall key, named by its provider key.
            string uninstallRegPath = RegistryHelper.GetUninstallRegPath() + "\\" + bundleProviderKey;
            // change BundleUpgradeCode under the uninstall registry entry so that the bundle is no longer detected as upgradable version
            using (ISystemRegistryKey? key = this.SystemRegistry.OpenSubKey(SystemRegistryRootKey.LocalMachine, uninstallRegPath, writable: true))
            {
                // Only a multi-string BundleUpgradeCode with at least one element is rewritten.
                // Any other value type, or an empty list, leaves the entry unchanged.
                if (key != null && key.GetValue(RegistryUninstallEntry.BundleProviderUpgradeCodeKeyName) is string[] regValue && regValue.Length > 0)
                {
                    // Only the first element is used here, while FindRegistryPropertyValue reads
                    // the last one. For a single-element value both are the same.
                    var oldValue = regValue[0];
                    string newValue = this.FindDisabledBundleUpgradeCode(oldValue);
                    SessionLogger.Print(method + " disabling bundle with BundleProviderKey " + bundleProviderKey);
                    key.SetValue(RegistryUninstallEntry.BundleProviderUpgradeCodeKeyName, newValue);
                }
            }
        }
        /// <summary>
        /// Replaces the last three characters with 01}, so a value ending in 5E} ends in 01}
        /// afterwards and no longer equals the code it had. A value already ending in 01} stays
        /// unchanged. Empty input gives empty, and input shorter than three characters makes
        /// Substring throw, which CleanupProductBundle catches.
        /// </summary>
        private string FindDisabledBundleUpgradeCode(string bundleUpgradeCode)
        {
            string disabledBundleUpgradeCode = string.Empty;
            if (!string.IsNullOrEmpty(bundleUpgradeCode))
            {
                string keyTail = bundleUpgradeCode.Substring(0, bundleUpgradeCode.Length - 3);
                disabledBundleUpgradeCode = keyTail + "01}";
            }
            return disabledBundleUpgradeCode;
        }
        /// <summary>
        /// Hands the opened Dependencies key back for the caller to use and close, together with
        /// its subkey names. When the key cannot be opened, the key is null and the list is empty.
        /// </summary>
        private void FindAllProductCodeDependencies(out ISystemRegistryKey? dependenciesRegKey, out string[] productCodes)
        {
            string method = this.GetType().Name + "::" + MethodBase.GetCurrentMethod()?.Name;
            string dependenciesPath = DependenciesPath;
            productCodes = new string[0];
            SessionLogger.Print(method + " search for DisplayName = " + InstallerConstants.ProductBootstrapperName + " with path " + dependenciesPath);
            dependenciesRegKey = this.SystemRegistry.OpenSubKey(SystemRegistryRootKey.LocalMachine, dependenciesPath);
            if (dependenciesRegKey != null)
            {
                // Each subkey name here is later treated by CleanupProductBundle as a product code
                // key.
                productCodes = dependenciesRegKey.GetSubKeyNames();
            }
        }

        /// <summary>
        /// Opens the product code key, then its Dependents key with write access, and deletes the
        /// subkey named by the provider key. The null-forgiving operators rely on
        /// IsBundleDependentOnProductCode having just found that path.
        /// </summary>
        private void DeleteDependentRegistration(ISystemRegistryKey dependenciesRegKey, string bundleProviderKey, string dependenciesPath, string productCodeKeyPath)
        {
            string method = this.GetType().Name + "::" + MethodBase.GetCurrentMethod()?.Name;
            using (ISystemRegistryKey? productCodeRegKey = dependenciesRegKey.OpenSubKey(productCodeKeyPath))
            {
                // open product code dependent for writing
                using (ISystemRegistryKey? dependentRegKey = productCodeRegKey!.OpenSubKey(RegistryUninstallEntry.DependentsKeyName, RegistryUninstallEntry.WriteAccess))
                {
                    // dependent indicated by BundleProviderKey
                    SessionLogger.Print(method + " From path " + dependenciesPath + @"\" + productCodeKeyPath + @"\Dependents delete " + bundleProviderKey);
                    dependentRegKey!.DeleteSubKey(bundleProviderKey);
                }
            }
        }

        /// <summary>
        /// Walks Dependencies\code\Dependents and returns true only if a subkey name equals the
        /// provider key exactly, including case. An empty code, a missing key or a missing
        /// Dependents child all give false.
        /// </summary>
        private bool IsBundleDependentOnProductCode(ISystemRegistryKey dependenciesRegKey, string bundleProviderKey, string productCodeKeyPath)
        {
            bool result = false;
            if (!string.IsNullOrEmpty(productCodeKeyPath))
            {
                using (ISystemRegistryKey? productCodeRegKey = dependenciesRegKey.OpenSubKey(productCodeKeyPath))
                {
                    if (productCodeRegKey != null && productCodeRegKey.SubKeyCount > 0)
                    {
                        foreach (string dependentKey in productCodeRegKey.GetSubKeyNames())
                        {
                            // The name comparison is ordinal and case-sensitive, so only a child
                            // spelled exactly Dependents is searched.
                            if (!string.IsNullOrEmpty(dependentKey) && dependentKey.Equals(RegistryUninstallEntry.DependentsKeyName))
                            {
                                using (ISystemRegistryKey? regKey = productCodeRegKey.OpenSubKey(dependentKey))
                                {
                                    if (regKey != null && regKey.SubKeyCount > 0)
                                    {
                                        foreach (string dependentWriteKey in regKey.GetSubKeyNames())
                                        {
                                            // dependent indicated by BundleProviderKey
                                            if (dependentWriteKey.Equals(bundleProviderKey))
                                            {
                                                result = true;
                                                // Leaves only the inner loop. The outer loop over
                                                // the product code's children continues but never
                                                // resets result.
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Determines if a product bundle version is upgradable.
        /// versionString
        /// 0.x.x.x
        ///   not upgradable.
        /// 1.0.x.x
        ///   upgradable from 1.0.8.1 onwards.
        /// 1.1.x.x
        ///   upgradable from 1.1.0.16 onwards.
        /// All other parsable versions are upgradable.
        /// </summary>
        /// <param name="versionString"></param>
        /// <returns></returns>
        private bool IsProductBundleVersionUpgradable(string versionString)
        {
            string method = this.GetType().Name + "::" + MethodBase.GetCurrentMethod()?.Name;
            bool result = true;
            // An unparsable or empty version string skips every check and the log line, and
            // returns true.
            if (Version.TryParse(versionString, out var foundVersion))
            {
                if (foundVersion.Major == 0)
                {
                    result = false;
                }
                else if (foundVersion.Major == 1 && foundVersion.Minor == 0)
                {
                    // < 1.0.8.1
                    result = foundVersion.CompareTo(new Version(1, 0, 8, 1)) >= 0;
                }
                else if (foundVersion.Major == 1 && foundVersion.Minor == 1)
                {
                    // < 1.1.0.16
                    result = foundVersion.CompareTo(new Version(1, 1, 0, 16)) >= 0;
                }
                SessionLogger.Print($"{method} Found Product{VersionKeyValueName} {versionString} is upgradable: {result}");
            }
            return result;
        }

        /// <summary>
        /// Opens the subkey read-only just to test that it exists and disposes it at once. A null
        /// parent key gives false.
        /// </summary>
        private bool DoSubKeyExists(ISystemRegistryKey key, string subKey)
        {
            bool success = false;
            if (key != null)
            {
                using (ISystemRegistryKey? tempKey = key.OpenSubKey(subKey))
                {
                    success = (tempKey != null);
                }
            }
            return success;
        }

        /// <summary>
        /// True if the key under HKLM can be opened for reading. CreateUninstallEntry uses this as
        /// its gate before writing anything.
        /// </summary>
        private bool IsKeyExisting(string uninstallPath)
        {
            bool found;
            using (ISystemRegistryKey? uninstallationKey = this.SystemRegistry.OpenSubKey(SystemRegistryRootKey.LocalMachine, uninstallPath))
            {
                found = uninstallationKey != null;
            }
            return found;
        }

        /// <summary>
        /// Matches BundleProviderKey through FindRegistryKey, which accepts the value as given or
        /// wrapped in braces.
        /// </summary>
        private bool FindBundleCachePathFromBundleProviderKey(string bundleProviderKey, out string bundleCachePath)
        {
            return this.FindBundleCachePathFromOneKey(RegistryUninstallEntry.BundleProviderKeyKeyName, bundleProviderKey, out bundleCachePath);
        }

        /// <summary>
        /// Requires both values to match in the same entry: the upgrade code compared as a Guid,
        /// and BundleVersion compared as a trimmed lower-case string.
        /// </summary>
        private bool FindBundleCachePathFromBundleUpgradeCode(string bundleUpgradeCode, string bundleVersion, out string bundleCachePath)
        {
            return this.FindBundleCachePathFromTwoKeys(RegistryUninstallEntry.BundleProviderUpgradeCodeKeyName, bundleUpgradeCode, RegistryUninstallEntry.BundleVersionKeyValueName, bundleVersion, out bundleCachePath);
        }

        /// <summary>
        /// FindProductBundleVersionsUnderUninstall
        /// </summary>
        /// <remarks>
        /// Collects bundle provider key and bundle version of all uninstall entries holding the product bundle upgrade code.
        /// </remarks>
        /// <returns></returns>
        private bool FindProductBundleVersionsUnderUninstall(out List<Tuple<string, string>> productBundles)
        {
            string method = this.GetType().Name + "::" + MethodBase.GetCurrentMethod()?.Name;
            bool success = false;
            productBundles = new List<Tuple<string, string>>();
            try
            {
                string uninstallRegPath = RegistryHelper.GetUninstallRegPath();
                SessionLogger.Print(method + " search for DisplayName = " + InstallerConstants.ProductBootstrapperName + " with path " + uninstallRegPath);
                using (ISystemRegistryKey? uninstallationKey = this.SystemRegistry.OpenSubKey(SystemRegistryRootKey.LocalMachine, uninstallRegPath))
                {
                    if (uninstallationKey != null)
                    {
                        foreach (string productKeyName in uninstallationKey.GetSubKeyNames())
                        {
                            using (ISystemRegistryKey? tempKey = uninstallationKey.OpenSubKey(productKeyName))
                            {
                                // An entry matches when BundleUpgradeCode, read as a plain string
                                // or as the last item of a multi-string, equals the product bundle
                                // upgrade code exactly or wrapped in one more pair of braces.
                                if (tempKey != null && this.FindRegistryKey(tempKey, RegistryUninstallEntry.BundleProviderUpgradeCodeKeyName, RegistryUninstallEntry.ProductBundleUpgradeCode, out var foundUpgradeCode))
                                {
                                    // Missing values come back as empty strings, so a tuple may
                                    // hold an empty provider key or version.
                                    string version = this.FindRegistryPropertyValue(tempKey, RegistryUninstallEntry.BundleVersionKeyValueName);
                                    string bundleProviderKey = this.FindRegistryPropertyValue(tempKey, RegistryUninstallEntry.BundleProviderKeyKeyName);
                                    productBundles.Add(new Tuple<string, string>(bundleProviderKey, version));
                                }
                            }
                        }
                    }
                }
                // Success only means the scan finished without an exception; an empty list still
                // counts as success.
                success = true;
            }
            catch (Exception e)
            {
                SessionLogger.Exception($"{method ?? ""}", e);
            }
            return success;
        }

        /// <summary>
        /// FindProductBundleVersionsUnderDependencies
        /// </summary>
        /// <remarks>
        /// Searches SOFTWARE\Classes\Installer\Dependencies for entries whose DisplayName is the product bootstrapper name
        /// and collects their version values.
        /// </remarks>
        /// <returns></returns>
        private bool FindProductBundleVersionsUnderDependencies(out List<string> productBundleVersions)
        {
            string method = this.GetType().Name + "::" + MethodBase.GetCurrentMethod()?.Name;
            bool success = false;
            productBundleVersions = new List<string>();
            try
            {
                string dependenciesPath = DependenciesPath;
                SessionLogger.Print(method + " search for DisplayName = " + InstallerConstants.ProductBootstrapperName + " with path " + dependenciesPath);              
                using (ISystemRegistryKey? dependenciesRegKey = this.SystemRegistry.OpenSubKey(SystemRegistryRootKey.LocalMachine, dependenciesPath))
                {
                    if (dependenciesRegKey != null)
                    {
                        foreach (string productKeyName in dependenciesRegKey.GetSubKeyNames())
                        {
                            using (ISystemRegistryKey? tempKey = dependenciesRegKey.OpenSubKey(productKeyName))
                            {
                                // Entries are chosen by a DisplayName equal to the product
                                // bootstrapper name, not by upgrade code as in the uninstall scan.
                                if (tempKey != null && this.FindRegistryKey(tempKey, RegistryUninstallEntry.DisplayNameKeyValueName, InstallerConstants.ProductBootstrapperName, out _))
                                {
                                    // Version is read like any other value: a plain string, or the
                                    // last item of a multi-string.
                                    string productVersion = this.FindRegistryPropertyValue(tempKey, VersionKeyValueName);                                    
                                    // Entries without a Version value are skipped and do not count
                                    // toward success.
                                    if (!string.IsNullOrEmpty(productVersion))
                                    {
                                        productBundleVersions.Add(productVersion);
                                        SessionLogger.Print($"{method} Found ProductVersion = {productVersion} Path: {dependenciesPath}\\{tempKey.Path}");
                                        success = true;
                                    }
                                }
                            }
                        }
                    }
                }

                // Success requires at least one version to be found. An empty result is logged as
                // an error, and IsAllInstalledProductBundlesUpgradable then treats it as
                // upgradable.
                if (!success)
                {
                    SessionLogger.Error($"{method}  for ProductVersion not found!");
                }
            }
            catch (Exception e)
            {
                SessionLogger.Exception($"{method ?? ""}", e);
            }
            return success;
        }

        /// <summary>
        /// FindBundleCachePathFromOneKey
        /// </summary>
        /// <remarks>
        /// Searches the uninstall entries for the first one holding the given value whose BundleCachePath file exists.
        /// </remarks>
        /// <param name="keyValueName"></param>
        /// <param name="keyValueValue"></param>
        /// <returns></returns>
        private bool FindBundleCachePathFromOneKey(string keyValueName, string keyValueValue, out string bundleCachePath)
        {
            string method = this.GetType().Name + "::" + MethodBase.GetCurrentMethod()?.Name;
            bool success = false;
            bundleCachePath = string.Empty;
            try
            {
                string uninstallPath = RegistryHelper.GetUninstallRegPath();
                SessionLogger.Print($"{method} search for {keyValueName} = {keyValueValue} with path {uninstallPath}");
                using (ISystemRegistryKey? uninstallationKey = this.SystemRegistry.OpenSubKey(SystemRegistryRootKey.LocalMachine, uninstallPath))
                {
                    if (uninstallationKey != null)
                    {
                        foreach (string productKeyName in uninstallationKey.GetSubKeyNames())
                        {
                            using (ISystemRegistryKey? tempKey = uninstallationKey.OpenSubKey(productKeyName))
                            {
                                // Entries whose value does not match are skipped. Among matches,
                                // those lacking BundleCachePath or whose cached file is missing
                                // are skipped too, and the first with an existing file wins.
                                if (tempKey != null && this.FindRegistryKey(tempKey, keyValueName, keyValueValue, out _))
                                {
                                    string bundleCache = this.FindRegistryPropertyValue(tempKey, RegistryUninstallEntry.BundleCachePathKeyName);
                                    if (string.IsNullOrEmpty(bundleCache) || !new FileInfo(bundleCache).Exists)
                                    {
                                        continue;
                                    }
                                    else
                                    {
                                        bundleCachePath = bundleCache;
                                        success = true;
                                        SessionLogger.Print($"{method} BundleCachePath = {bundleCachePath}");
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
                // Reaching here without success means no matching entry had an existing cache
                // file. The error is logged, and false is returned with an empty path.
                if (!success)
                {
                    SessionLogger.Error($"{method}  for {keyValueName} {keyValueValue} result: bundleCachePath not found!");
                }
            }
            catch (Exception e)
            {
                SessionLogger.Exception($"{method ?? ""}", e);
            }
            return success;
        }

        /// <param name="keyValueName1"></param>
        /// <param name="keyValueValue1">Guid as string</param>
        /// <param name="keyValueName2"></param>
        /// <param name="keyValueValue2">Not a Guid, e.g. a string</param>
        /// <param name="bundleCachePath"></param>
        /// <returns></returns>
        private bool FindBundleCachePathFromTwoKeys(string keyValueName1, string keyValueValue1, string keyValueName2, string keyValueValue2, out string bundleCachePath)
        {
            string method = this.GetType().Name + "::" + MethodBase.GetCurrentMethod()?.Name;
            bool success = false;
            bundleCachePath = string.Empty;
            try
            {
                string uninstallPath = RegistryHelper.GetUninstallRegPath();
                SessionLogger.Print($"{method} Search for {keyValueName1} = Guid {keyValueValue1} and {keyValueName2} = string {keyValueValue2} on path {uninstallPath}");
                using (ISystemRegistryKey? uninstallationKey = this.SystemRegistry.OpenSubKey(SystemRegistryRootKey.LocalMachine, uninstallPath))
                {
                    if (uninstallationKey != null)
                    {
                        foreach (string productKeyName in uninstallationKey.GetSubKeyNames())
                        {
                            using (ISystemRegistryKey? tempKey = uninstallationKey.OpenSubKey(productKeyName))
                            {
                                if (tempKey != null)
                                {
                                    // both values must match: the first compared as Guid, the second as trimmed lower case string
                                    bool found = this.FindRegistryKeyGuidSafe(tempKey, keyValueName1, keyValueValue1, out _);
                                    // Uses &= rather than &&, so the string lookup runs even when
                                    // the Guid check already failed; the combined result is the
                                    // same either way.
                                    found &= this.FindRegistryKeyStringSafe(tempKey, keyValueName2, keyValueValue2, out _);
                                    if (found)
                                    {
                                        string? bundleCache = this.FindRegistryPropertyValue(tempKey, RegistryUninstallEntry.BundleCachePathKeyName);
                                        // As in FindBundleCachePathFromOneKey, only an entry whose
                                        // cached bundle file exists is accepted, and the first
                                        // such entry ends the scan.
                                        if (string.IsNullOrEmpty(bundleCache) || !new FileInfo(bundleCache).Exists)
                                        {
                                            continue;
                                        }
                                        else
                                        {
                                            bundleCachePath = bundleCache!;
                                            success = true;
                                            SessionLogger.Print($"{method} BundleCachePath = {bundleCachePath}");
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                if (!success)
                {
                    SessionLogger.Error($"{method}  for {keyValueName1} = {keyValueValue1} and {keyValueName2} = {keyValueValue2} result: bundleCachePath not found!");
                }
            }
            catch (Exception e)
            {
                SessionLogger.Exception($"{WixLogger.CurrentSource}", e);
            }
            return success;
        }

        /// <summary>
        /// Reads the value through FindRegistryPropertyValue and accepts it if it equals the search
        /// text or that text wrapped in braces, so searching X matches X or {X]. The comparison is
        /// exact and case-sensitive, and the found value is returned even on a mismatch.
        /// </summary>
        private bool FindRegistryKey(ISystemRegistryKey tempKey, string keyValueName, string keyValueValue, out string keyValue)
        {
            keyValue = this.FindRegistryPropertyValue(tempKey, keyValueName);
            return (keyValue == keyValueValue) || (keyValue == "{" + keyValueValue + "}");
        }

        /// <summary>
        /// Both sides are trimmed and lower-cased before comparing, so ' 2.3 ' and '2.3' match. A
        /// missing value becomes empty and matches only an empty search text.
        /// </summary>
        private bool FindRegistryKeyStringSafe(ISystemRegistryKey tempKey, string keyValueName, string keyValueValueSearched, out string keyValueFoundClean)
        {
            string keyValueFound = this.FindRegistryPropertyValue(tempKey, keyValueName);
            string keyValueSearchedClean = this.CleanString(keyValueValueSearched);
            keyValueFoundClean = this.CleanString(keyValueFound);
            return keyValueSearchedClean.Equals(keyValueFoundClean);
        }

        /// <summary>
        /// Both sides are parsed as Guids, so braces, letter case and surrounding spaces do not
        /// affect the match.
        /// </summary>
        private bool FindRegistryKeyGuidSafe(ISystemRegistryKey tempKey, string keyValueName, string keyValueValueSearched, out Guid keyValueFoundClean)
        {
            string keyValueFound = this.FindRegistryPropertyValue(tempKey, keyValueName);
            Guid keyValueSearchedClean = this.CleanGuid(keyValueValueSearched);
            keyValueFoundClean = this.CleanGuid(keyValueFound);
            return keyValueSearchedClean.Equals(keyValueFoundClean);
        }

        /// <summary>
        /// Empty input, and text that Guid.TryParse rejects, both give Guid.Empty.
        /// </summary>
        private Guid CleanGuid(string inputString)
        {
            Guid result = Guid.Empty;
            if (!string.IsNullOrEmpty(inputString))
            {
                if (!Guid.TryParse(inputString.Trim().ToLower(), out result))
                {
                    result = Guid.Empty;
                }
            }
            return result;
        }

        /// <summary>
        /// Null or empty input gives an empty string, so callers never get null back.
        /// </summary>
        private string CleanString(string inputString)
        {
            string result = string.Empty;
            if (!string.IsNullOrEmpty(inputString))
            {
                result = inputString.Trim().ToLower();
            }
            return result;
        }

        /// <summary>
        /// Scans value names for an exact, case-sensitive match of propertyName and stops at the
        /// first match. A string value is returned as is, a multi-string yields its last element,
        /// and any other type or a missing name yields an empty string.
        /// </summary>
        private string FindRegistryPropertyValue(ISystemRegistryKey registryKey, string propertyName)
        {
            string result = string.Empty;
            if (registryKey != null)
            {
                foreach (string name in registryKey.GetValueNames())
                {
                    var value = registryKey.GetValue(name);
                    if (name == propertyName)
                    {
                        if (value is string)
                        {
                            result = (string)value;
                            break;
                        }
                        else if (value is string[] list)
                        {
                            foreach (string val in list)
                            {
                                result = val;
                            }
                        }
                        break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Removes the previously written ADD/REMOVE entries.
        /// </summary>
        /// <param name="data">The data to remove</param>
        /// <returns></returns>
        public bool RemoveUninstallEntry(WixInstallCustomActionData data)
        {
            // Returns true once both deletions ran without throwing. Null data returns false, and
            // an exception skips the remaining steps and is logged.
            bool successful = false;
            try
            {
                if (data != null)
                {
                    // The product entry is removed before the installer entry; if the first
                    // deletion throws, the second is not attempted.
                    this.DeleteProductUninstallEntry(data);
                    this.DeleteInstallerUninstallEntry(data);
                    successful = true;
                }
            }
            catch (Exception e)
            {
                SessionLogger.Exception(this.GetType().Name + "::" + MethodBase.GetCurrentMethod()?.Name + " ", e);
            }
            return successful;
        }

        private void DeleteProductUninstallEntry(WixInstallCustomActionData data)
        {
            if (data != null)
            {
                // A missing product or Uuid is replaced by the text [null], which still yields a
                // key name to look up.
                string guid = data.Product?.Uuid ?? "[null]";
                string productKeyName = RegistryHelper.GetRegistryProductKeyName(data.InstallerCompactName, guid);
                // First removes the InstalledUseCases subkey below the product key, then the
                // product's entry under the uninstall key.
                this.DeleteSubKeyIfExistent(productKeyName, InstallerConstants.InstalledUseCases);
                // Only the part after the last backslash is used as the entry name, so key name
                // A\B\C removes C under the uninstall path. A name without a backslash is used
                // whole, since LastIndexOf then gives -1 and the substring starts at 0.
                this.DeleteSubKeyIfExistent(RegistryHelper.GetUninstallRegPath(), productKeyName.Substring(productKeyName.LastIndexOf('\\') + 1));
            }
        }

        /// <remarks>
        /// Removes the uninstall registration for the installer overall bundle.
        /// </remarks>
        /// <param name="data"></param>
        private void DeleteInstallerUninstallEntry(WixInstallCustomActionData data)
        {
            if (data != null)
            {
                // delete installer overall uninstall entry under the uninstall registry path
                string uninstallPath = RegistryHelper.GetUninstallRegPath();
                // Deletion is skipped when either the uninstall path or the installer key name is
                // empty.
                string installerKeyName = RegistryHelper.GetRegistryInstallerKeyName(data.InstallerCompactName);
                if (!string.IsNullOrEmpty(uninstallPath) && !string.IsNullOrEmpty(installerKeyName))
                {
                    this.DeleteSubKeyIfExistent(uninstallPath, installerKeyName);
                }
            }
        }

        /// <summary>
        /// Deletes subKeyPath under parentRegistryKeyPath if it exists.
        /// </summary>
        /// <param name="parentRegistryKeyPath"></param>
        /// <param name="subKeyPath"></param>
        private void DeleteSubKeyIfExistent(string parentRegistryKeyPath, string subKeyPath)
        {
            bool delete = false;
            this.LogBeginCheckBeforeDeleteSubKey(parentRegistryKeyPath, subKeyPath);
            // The parent key is opened writable because the deletion below goes through this same
            // handle while it is still open.
            using (ISystemRegistryKey? key = this.SystemRegistry.OpenSubKey(SystemRegistryRootKey.LocalMachine, parentRegistryKeyPath, writable: true))
            {
                if (key != null)
                {
                    // Existence is probed by opening the subkey writable and disposing it right
                    // away, so no handle to it is held when it is deleted.
                    using (ISystemRegistryKey? tempKey = key.OpenSubKey(subKeyPath, writable: true))
                    {
                        if (tempKey != null)
                        {
                            delete = true;
                        }
                    }
                }
                if (delete)
                {
                    this.LogBeginDeleteSubKey(parentRegistryKeyPath, subKeyPath);
                    // The overload below checks existence again and deletes without throwing if
                    // the subkey has disappeared in the meantime.
                    this.DeleteSubKeyIfExistent(key!, subKeyPath);
                }
            }
            // The end line is logged whether or not the parent key existed and whether or not
            // anything was deleted.
            this.LogEndDeleteSubKey();
        }

        /// <summary>
        /// Deletes only a direct subkey of the given open key. With throwOnMissingSubKey set to
        /// false, a missing subkey is a no-op.
        /// </summary>
        private void DeleteSubKeyIfExistent(ISystemRegistryKey key, string subKey)
        {
            if (key != null && this.DoSubKeyExists(key, subKey))
            {
                key.DeleteSubKey(subKey, throwOnMissingSubKey: false);
            }
        }

        /// <summary>
        /// GetCurrentMethod names this helper itself, so the log line shows LogEndDeleteSubKey
        /// rather than the caller. The same holds for the other log helpers below.
        /// </summary>
        private void LogEndDeleteSubKey()
        {
            SessionLogger.Print(this.GetType().Name + "::" + MethodBase.GetCurrentMethod()?.Name + "  end");
        }

        private void LogBeginDeleteSubKey(string parentRegistryKeyPath, string subKeyPath)
        {
            SessionLogger.Print(this.GetType().Name + "::" + MethodBase.GetCurrentMethod()?.Name + "  begin delete parentRegistryKeyPath = " + parentRegistryKeyPath + " subKeyPath= " + subKeyPath + " ");
        }

        private void LogBeginCheckBeforeDeleteSubKey(string parentRegistryKeyPath, string subKeyPath)
        {
            SessionLogger.Print(this.GetType().Name + "::" + MethodBase.GetCurrentMethod()?.Name + "  begin check if delete is needed parentRegistryKeyPath = " + parentRegistryKeyPath + " subKeyPath= " + subKeyPath + " ");
        }

        /// <summary>
        /// Null data is logged as Null and a null path as null, so missing input is logged instead
        /// of being dereferenced.
        /// </summary>
        private void LogStartCreateUninstallEntry(WixInstallCustomActionData baseData, string uninstallPath)
        {
            string logMessage = "Null";
            if (baseData != null)
            {
                logMessage = baseData.ToString();
            }
            SessionLogger.Print(this.GetType().Name + "::" + MethodBase.GetCurrentMethod()?.Name + " begin uninstallPath = " + (uninstallPath ?? "null") + " data = " + logMessage);
        }

        private void LogEndCreateUninstallEntry()
        {
            SessionLogger.Print(this.GetType().Name + "::" + MethodBase.GetCurrentMethod()?.Name + "  end");
        }

        /// <summary>
        /// Uses this helper's own name as the prefix, so the exception entry shows LogException
        /// rather than the method that failed.
        /// </summary>
        private void LogException(Exception e)
        {
            SessionLogger.Exception(this.GetType().Name + "::" + MethodBase.GetCurrentMethod()?.Name + "  exception", e);
        }

    }
}
