/*
 * Registers InstallerBootstrapperApplication with the WiX bootstrapper through the assembly
 * attribute, and the class gives the bootstrapper an InstallerBootstrapperApplicationRoot as its
 * application root.
 */
using InstallerBL.Application;
using InstallerBL.Application.Common.Helpers;
using InstallerBL.Interfaces;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

[assembly: BootstrapperApplication(typeof(InstallerBootstrapperUI.Application.InstallerBootstrapperApplication))]

namespace InstallerBootstrapperUI.Application
{
    /// <summary>
    /// Class: InstallerBootstrapperApplication - Wixnet BootstrapperApplication implementation.
    /// </summary>
    public class InstallerBootstrapperApplication : WixBootstrapperApplication
    {
        /// <summary>
        /// Each call builds a new root object rather than returning a stored one.
        /// </summary>
        protected override WixBootstrapperApplicationRoot CreateApplicationRoot()
        {
            return new InstallerBootstrapperApplicationRoot();
        }

    }
}
