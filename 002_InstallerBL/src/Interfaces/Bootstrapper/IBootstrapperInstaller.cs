/*
 * Declares what a bootstrapper installer exposes: settable lists of installed and available
 * product installers, planning of a WiX launch action, and install, uninstall and layout
 * operations that report their outcome as a bool.
 */
using System;
using System.Collections.Generic;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

namespace InstallerBL.Interfaces.Bootstrapper
{
    public interface IBootstrapperInstaller
    {
        event EventHandler InstallationStarting;

        event EventHandler ProductsDetected;

        List<IProductInstaller> InstalledProducts { get; set; }

        List<IProductInstaller> AvailableProducts { get; set; }

        /// <summary>
        /// Get-only, unlike the two settable lists above.
        /// </summary>
        List<IProductInstaller> AllProducts { get; }

        void Plan(LaunchAction launchAction);

        bool Uninstall();

        bool UninstallDeprecatedProductBootstrapper(out int result);

        void Initialize();

        void UpdateProductLists();

        bool Install();

        bool Layout();

        void MarkAllComponentsAsUninstalled();

        IProductInstaller SearchProduct(string productUniqueId);
    }
}
