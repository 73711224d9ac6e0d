/*
 * Creates, reads and removes a product's uninstall entry and its use-case subkey through
 * RegistryUninstallEntry and RegistryUseCaseInfo. Their registry is swapped for one that redirects
 * every key under a per-run key of the current user. A fake bundle registration with a provider
 * key and a cache path is written first, and the asserted UninstallString is built from that cache
 * path. Each test deletes the whole test key at its end.
 */
using System;
using System.IO;
using InstallerNetLib.CustomActions;
using InstallerNetLib.Helpers.Registry;
using InstallerNetLib.Interfaces;
using InstallerNetLib.Registry;
using Xunit;

namespace InstallerNetLib.Tests.Registry
{
    public class RegistryUninstallEntryTests
    {
        /// <summary>
        /// The field is static, so it is built once: all tests in a run share the same GUID-named
        /// key, and separate runs do not collide.
        /// </summary>
        private static readonly string TestKey = @"Software\InstallerNetLibTests\" + Guid.NewGuid().ToString("N");

        /// <summary>
        /// The machine's registry under a test key of the current user, one for each test run.
        /// </summary>
        private class TestKeyRegistry : ISystemRegistry
        {
            private readonly WindowsRegistry _registry = new WindowsRegistry();
            /// <summary>
            /// The requested root key is ignored, so every path in these tests, LocalMachine paths
            /// included, ends up under the current user's test key.
            /// </summary>
            public ISystemRegistryKey OpenSubKey(SystemRegistryRootKey rootKey, string path) => _registry.OpenSubKey(SystemRegistryRootKey.CurrentUser, TestKey + "\\" + path);
            public ISystemRegistryKey OpenSubKey(SystemRegistryRootKey rootKey, string path, bool writable) => _registry.OpenSubKey(SystemRegistryRootKey.CurrentUser, TestKey + "\\" + path, writable);
            public ISystemRegistryKey CreateSubKey(SystemRegistryRootKey rootKey, string path) => _registry.CreateSubKey(SystemRegistryRootKey.CurrentUser, TestKey + "\\" + path);
        }

        private class TestUninstallEntry : RegistryUninstallEntry
        {
            /// <summary>
            /// Exposes the protected uninstall path so the test can place the bundle key under it
            /// and read the product key from it.
            /// </summary>
            public static string UninstallPath => GetUninstallRegPath();
            protected override ISystemRegistry CreateRegistry() => new TestKeyRegistry();
        }

        private class TestUseCaseInfo : RegistryUseCaseInfo
        {
            protected override ISystemRegistry CreateRegistry() => new TestKeyRegistry();
        }

        [Fact]
        public void UninstallEntryIsCreatedReadAndRemoved()
        {
            var registry = new TestKeyRegistry();
            var uninstallPath = TestUninstallEntry.UninstallPath;
            var bundleCachePath = Path.Combine(EngineDouble.NewFolder(), "ProductBundle.exe");
            File.WriteAllText(bundleCachePath, "");
            using (var bundle = registry.CreateSubKey(SystemRegistryRootKey.LocalMachine, uninstallPath + @"\{bundle}"))
            {
                // This is the same provider key that is set as data.Product.ProviderKey below.
                bundle.SetValue("BundleProviderKey", "TestProvider");
                bundle.SetValue("BundleCachePath", bundleCachePath);
            }
            var data = new WixInstallCustomActionData { InstallerCompactName = "Tests", InstallerVersion = "1.0" };
            data.Product.ProviderKey = "TestProvider";
            data.Product.Publisher = "Publisher";
            data.Product.Uuid = "P1";
            data.Product.ProductName = "Test Product";
            data.Product.InstalledUseCases = "UseCaseA";
            // 3000000000 is above int.MaxValue (2147483647), so the test checks that the size
            // survives the 32-bit registry value.
            data.Product.EstimatedSize = 3000000000;

            Assert.True(new TestUninstallEntry().CreateUninstallEntry(data));
            Assert.True(new TestUseCaseInfo().ActualizeUseCaseInfo(data));
            // The product's key name joins the compact name and the product Uuid with an
            // underscore, so Tests and P1 give Tests_P1.
            using (var product = registry.OpenSubKey(SystemRegistryRootKey.LocalMachine, uninstallPath + @"\Tests_P1"))
            {
                Assert.Equal("Test Product", product.GetValue("DisplayName"));
                Assert.Equal($"{bundleCachePath} /remove P1 /uninstall", product.GetValue("UninstallString"));
                // The DWORD comes back as an int: 3000000000 reads as -1294967296, and the
                // unchecked cast to uint turns it back into 3000000000.
                Assert.Equal(3000000000u, unchecked((uint)(int)product.GetValue("EstimatedSize")));
                // The use case UseCaseA is stored as a value of 1 under the InstalledUseCases
                // subkey.
                Assert.Equal(1, product.OpenSubKey("InstalledUseCases").GetValue("UseCaseA"));
            }

            Assert.True(new TestUninstallEntry().RemoveUninstallEntry(data));
            Assert.Null(registry.OpenSubKey(SystemRegistryRootKey.LocalMachine, uninstallPath + @"\Tests_P1"));
            // Passing false means no exception is thrown if the key is already gone.
            Microsoft.Win32.Registry.CurrentUser.DeleteSubKeyTree(TestKey, false);
        }

        [Fact]
        public void UninstallEntryIsWrittenForABundleCacheFolderInBraces()
        {
            var registry = new TestKeyRegistry();
            var uninstallPath = TestUninstallEntry.UninstallPath;
            // The cache folder is named like a braced GUID, and the expected UninstallString keeps
            // the path with its braces unchanged.
            var cacheFolder = Directory.CreateDirectory(Path.Combine(EngineDouble.NewFolder(), "{0A1B2C3D-0000-4000-8000-000000000001}")).FullName;
            var bundleCachePath = Path.Combine(cacheFolder, "ProductBundle.exe");
            File.WriteAllText(bundleCachePath, "");
            using (var bundle = registry.CreateSubKey(SystemRegistryRootKey.LocalMachine, uninstallPath + @"\{braces}"))
            {
                bundle.SetValue("BundleProviderKey", "BracesProvider");
                bundle.SetValue("BundleCachePath", bundleCachePath);
            }
            var data = new WixInstallCustomActionData { InstallerCompactName = "Tests", InstallerVersion = "1.0" };
            data.Product.ProviderKey = "BracesProvider";
            data.Product.Publisher = "Publisher";
            data.Product.Uuid = "P2";

            Assert.True(new TestUninstallEntry().CreateUninstallEntry(data));
            using (var product = registry.OpenSubKey(SystemRegistryRootKey.LocalMachine, uninstallPath + @"\Tests_P2"))
            {
                Assert.Equal($"{bundleCachePath} /remove P2 /uninstall", product.GetValue("UninstallString"));
            }
            Microsoft.Win32.Registry.CurrentUser.DeleteSubKeyTree(TestKey, false);
        }
    }
}
