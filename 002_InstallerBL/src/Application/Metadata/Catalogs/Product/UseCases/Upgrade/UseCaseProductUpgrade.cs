using System;
using System.Collections.Generic;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Interfaces;
using InstallerBL.Application.Metadata.Catalogs.Product.UseCases.Elements;

namespace InstallerBL.Application.Metadata.Catalogs.Product.UseCases.Upgrade
{
    /// <summary>
    /// Compares the active release of a product with its newest general-availability release.
    /// </summary>
    public class UseCaseProductUpgrade
    {
        public UseCaseProductUpgrade(IErrorManagerEvents errorManagerEvents, UseCaseProduct product)
        {
            ErrorManagerEvents = errorManagerEvents;
            Product = product;
        }

        private IErrorManagerEvents ErrorManagerEvents { get; }

        private UseCaseProduct Product { get; }

        public List<ProductRelease> Releases { get; set; }

        /// <summary>
        /// The GA release with the highest version, or null.
        /// </summary>
        public ProductRelease LatestRelease
        {
            get
            {
                ProductRelease result = null;
                foreach (ProductRelease release in Releases ?? new List<ProductRelease>())
                {
                    if (release.Status == ReleaseStatus.GA && (result == null || ToVersion(release.Version) > ToVersion(result.Version)))
                    {
                        result = release;
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// True when the product is installed and a newer release than the active one exists.
        /// </summary>
        public bool IsUpdateAvailable
        {
            get
            {
                ProductRelease latest = LatestRelease;
                ProductRelease active = Product.ActiveRelease;
                return Product.Installed && latest != null && active != null && ToVersion(latest.Version) > ToVersion(active.Version);
            }
        }

        public bool IsProcessRunning()
        {
            return Product.ActiveRelease?.IsProcessRunning() ?? false;
        }

        /// <summary>
        /// True when the processes of the active release could be closed.
        /// </summary>
        public bool CloseRunningProcesses()
        {
            return Product.ActiveRelease != null && !Product.ActiveRelease.CloseRunningProcesses();
        }

        private static Version ToVersion(string version)
        {
            return Version.TryParse(version, out var result) ? result : new Version(0, 0);
        }
    }
}
