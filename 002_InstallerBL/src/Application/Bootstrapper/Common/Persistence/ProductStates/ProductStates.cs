using System;
using System.Collections.Generic;
using System.IO;
using InstallerBL.Application.Metadata.Catalogs.Bootstrap.InstallationState;

namespace InstallerBL.Application.Bootstrapper.Common.Persistence.ProductStates
{
    /// <summary>
    /// Cache of product states keyed by unique id plus version, e.g. "abc" and "1.2" give
    /// "abc_1.2".
    /// </summary>
    public class ProductStates
    {
        public ProductStates()
        {
            Items = new Dictionary<string, ProductState>();
        }

        /// <summary>
        /// Key reflects the product unique id combined with the used location path.
        /// The products can have different locations.
        /// </summary>
        private Dictionary<string, ProductState> Items { get; }

        /// <summary>
        /// Order matters: states found in the standard store are added first, then those from the
        /// given versions, and the newest installed one is picked from that combined cache.
        /// </summary>
        public ProductState CreateProductState(string uniqueId, List<string> versions, string actualVersion)
        {
            // check for product versions used on different locations
            LoadProductStatesByLocation(uniqueId);

            // read from file
            LoadProductStates(uniqueId, versions);

            // retrieve newest product state
            var productState = FindNewestInstalledVersion(uniqueId);
            if (productState == null)
            {
                // no state found - try actual version
                if (!FindProductState(uniqueId, actualVersion, out productState))
                {
                    // not existing so create it
                    productState = new ProductState() { UniqueId = uniqueId, Version = actualVersion };
                }
            }

            return productState;
        }

        /// <summary>
        /// Each subdirectory of the standard store is treated as a version name; only a
        /// subdirectory that holds this product's state file and reads successfully is cached.
        /// </summary>
        private void LoadProductStatesByLocation(string uniqueId)
        {
            var baseProductStorePath = ProductState.GetStandardProductStorePath();
            if (Directory.Exists(baseProductStorePath))
            {
                var subDir = new DirectoryInfo(baseProductStorePath);
                foreach (var subDirectory in subDir.GetDirectories())
                {
                    foreach (var subDirectoryFile in subDirectory.GetFiles())
                    {
                        if (subDirectoryFile.Name.Equals(ProductState.GetProductStateFilename(uniqueId)))
                        {
                            var version = subDirectory.Name;
                            var productStateKey = BuildProductStateKey(uniqueId, version);
                            if (!Items.ContainsKey(productStateKey))
                            {
                                var productState = new ProductState() { UniqueId = uniqueId, Version = version };
                                if (productState.Read())
                                {
                                    Items.Add(productStateKey, productState);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Stops at the first newly added state that uses the standard location, so later versions
        /// in the list are not loaded.
        /// </summary>
        private void LoadProductStates(string uniqueId, List<string> versions)
        {
            if (versions != null)
            {
                foreach (var version in versions)
                {
                    if (FindProductState(uniqueId, version, out var productState))
                    {
                        if (productState != null)
                        {
                            var productStateKey = BuildProductStateKey(uniqueId, version);
                            if ((Items != null) && (!Items.ContainsKey(productStateKey)))
                            {
                                Items.Add(productStateKey, productState);
                                if (productState.StandardLocationUsed)
                                {
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Picks the installed match with the highest version; names that cannot be compared as
        /// versions fall back to the last installed match found while iterating the dictionary.
        /// </summary>
        private ProductState FindNewestInstalledVersion(string uniqueId)
        {
            ProductState result = null;

            if ((Items != null) && (Items.Count > 0))
            {
                foreach (var item in Items)
                {
                    var productState = item.Value;
                    if ((productState?.UniqueId != null) && productState.UniqueId.Equals(uniqueId))
                    {
                        // use an installed product state when its version is not older than the one found so far.
                        if (productState.Installed && ((result == null) || IsNotOlderVersion(productState.Version, result.Version)))
                        {
                            result = productState;
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Always rereads from file, even for a cached entry; the result reflects that read, not
        /// the cache hit.
        /// </summary>
        private bool FindProductState(string uniqueId, string version, out ProductState productState)
        {
            var result = false;
            productState = null;

            if (Items != null)
            {
                // product state already found (by location path) in cache ?
                result = Items.TryGetValue(BuildProductStateKey(uniqueId, version), out productState);
                if (!result)
                {
                    // create new "clean" product state and try to read it from file (product state path is generated here)
                    productState = new ProductState { UniqueId = uniqueId, Version = version };
                }

                // "old" product state currently unloaded or new product state
                result = productState.Read();
            }

            return result;
        }

        private string BuildProductStateKey(string uniqueId, string version)
        {
            return uniqueId + "_" + version;
        }

        private static bool IsNotOlderVersion(string candidate, string current)
        {
            if (Version.TryParse(candidate, out var candidateVersion) && Version.TryParse(current, out var currentVersion))
            {
                return candidateVersion >= currentVersion;
            }

            return true;
        }
    }
}
