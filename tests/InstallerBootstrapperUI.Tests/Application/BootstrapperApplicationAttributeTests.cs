/*
 * Loads each UI assembly by its simple name and inspects the type named by its
 * BootstrapperApplicationAttribute. The type's full name must match the expected class, and the
 * type must derive from BootstrapperApplication. One case covers the installer bootstrapper UI and
 * one the product bootstrapper UI.
 */
using System.Reflection;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using Xunit;

namespace InstallerBootstrapperUI.Tests.Application
{
    /// <summary>
    /// Burn's host creates the class that the assembly attribute names.
    /// </summary>
    public class BootstrapperApplicationAttributeTests
    {
        [Theory]
        [InlineData("InstallerBootstrapperUI", "InstallerBootstrapperUI.Application.InstallerBootstrapperApplication")]
        [InlineData("ProductBootstrapperUI", "ProductBootstrapperUI.Application.ProductBootstrapperApplication")]
        public void AssemblyNamesItsApplicationClass(string assembly, string application)
        {
            var attribute = Assembly.Load(assembly).GetCustomAttribute<BootstrapperApplicationAttribute>();

            Assert.Equal(application, attribute.BootstrapperApplicationType.FullName);
            Assert.True(attribute.BootstrapperApplicationType.IsSubclassOf(typeof(BootstrapperApplication)));
        }
    }
}
