/*
 * Exercises LayoutManager with Castle DynamicProxy doubles in place of the engine wrapper and the
 * media reader. The tests cover rewriting the /layout argument for the product bootstrapper,
 * finding the product executable in the original source folder, and copying a temporary layout to
 * the target. Each test instance gets a new random temp folder. A double answers only the single
 * member it is built for.
 */
using System.Collections.Generic;
using System.IO;
using Castle.DynamicProxy;
using InstallerBL.Application.Metadata.Interfaces;
using InstallerBootstrapperUI.Application.Layout;
using InstallerInterfacesNetLib.WindowsInstaller;
using InstallerNetLib.Definitions;
using Xunit;

namespace InstallerBootstrapperUI.Tests.Application
{
    public class LayoutManagerTests
    {
        /// <summary>
        /// Created once per test, since xUnit constructs the class anew for each test.
        /// </summary>
        private readonly string _folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;

        [Fact]
        public void ProductBootstrapperGetsTheTemporaryLayoutFolderInsteadOfTheInheritedOne()
        {
            var manager = new LayoutManager(null, null, null);
            string commandLine = "/layout relative\\dir /quiet";

            manager.PrepareCommand(null, ref commandLine);

            // The inherited /layout and its path are removed, and a /layout pointing at the
            // temporary directory is appended after the remaining arguments, leaving the leading
            // space seen here.
            Assert.Equal($" /quiet /layout {manager.TemporaryLayoutDirectory}", commandLine);
        }

        [Fact]
        public void ExecutableIsTheProductBootstrapperBesideTheInstaller()
        {
            // The executable is looked up under the compact name, so Product gives Product.exe.
            InstallerVariables.InstallerCompactName = "Product";
            var manager = new LayoutManager(null, Double<IInstallEngineWrapper>("get_OriginalSourceFolder", _folder), null);
            // Before the file exists, the lookup reports false.
            Assert.False(manager.FindPathOfExecutable(out _));

            File.WriteAllText(Path.Combine(_folder, "Product.exe"), "");

            Assert.True(manager.FindPathOfExecutable(out string path));
            Assert.Equal(Path.Combine(_folder, "Product.exe"), path);
        }

        [Fact]
        public void LayoutCopiesProductPackagesAndInstallerToTheTargetAndDropsTheTemporaryFolder()
        {
            string installer = Path.Combine(_folder, "Setup.exe");
            File.WriteAllText(installer, "");
            string target = Path.Combine(_folder, "target");
            var manager = new LayoutManager(null, Double<IInstallEngineWrapper>("get_OriginalSource", installer),
                Double<IMediaReader>("GetTargetLayoutDirectory", target));
            Directory.CreateDirectory(Path.Combine(manager.TemporaryLayoutDirectory, "packages"));
            File.WriteAllText(Path.Combine(manager.TemporaryLayoutDirectory, "packages", "a.msi"), "");

            // Layout is expected to copy the temporary folder's contents and the installer named
            // by OriginalSource into the target, then delete the temporary folder.
            Assert.True(manager.Layout());

            Assert.True(File.Exists(Path.Combine(target, "packages", "a.msi")));
            Assert.True(File.Exists(Path.Combine(target, "Setup.exe")));
            Assert.False(Directory.Exists(manager.TemporaryLayoutDirectory));
        }

        /// <summary>
        /// Creates an interface proxy with no target, so the interceptor answers every call.
        /// </summary>
        private static T Double<T>(string member, object value) where T : class =>
            new ProxyGenerator().CreateInterfaceProxyWithoutTarget<T>(new Returns(member, value));

        private class Returns : IInterceptor
        {
            private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

            public Returns(string member, object value) => _values[member] = value;

            /// <summary>
            /// Property getters are matched by their accessor name, such as get_OriginalSource; any
            /// other call returns null.
            /// </summary>
            public void Intercept(IInvocation invocation) =>
                invocation.ReturnValue = _values.TryGetValue(invocation.Method.Name, out object value) ? value : null;
        }
    }
}
