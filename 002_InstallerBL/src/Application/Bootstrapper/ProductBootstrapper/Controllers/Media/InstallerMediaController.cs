/*
 * Exposes bundle metadata (packages, display name, catalogs, conditions, localized strings) by
 * delegating to an injected meta reader. The reader is connected lazily: the first access to any
 * of these members triggers a one-time connection to the packages. The connection runs only when
 * the controller was built for a product bootstrapper. It uses the engine's original source folder
 * and the bundle version.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Interfaces;
using InstallerBL.Application.Interfaces;
using InstallerBL.Application.Metadata.Catalogs;
using InstallerBL.Application.Metadata.Packages;
using InstallerInterfacesNetLib.WindowsInstaller;
using InstallerNetLib.Helpers;
using InstallerNetLib.Logging;

namespace InstallerBL.Application.Bootstrapper.ProductBootstrapper.Controllers.Media
{
    public class InstallerMediaController : IInstallerMediaController
    {
        private readonly IBootstrapperMetaReader _bootstrapperMetaReader;

        /// <summary>
        /// Only stores its dependencies; no connection work happens until a metadata member is
        /// first read or written.
        /// </summary>
        public InstallerMediaController(IInstallEngineWrapper installEngineWrapper, IBootstrapperMetaReader bootstrapperMetaReader, bool isProductBootstrapper)
        {
            WixLogger.Debug(GetClassMethodInfo(MethodBase.GetCurrentMethod()?.Name), $"Instantiates: {this}");
            InstallEngineWrapper              = installEngineWrapper;
            _bootstrapperMetaReader           = bootstrapperMetaReader;
            IsProductBootstrapper             = isProductBootstrapper;
        }

        private bool                    IsProductBootstrapper               { get; }

        private IInstallEngineWrapper   InstallEngineWrapper                { get; }

        public List<MsiPackage>         BundlePackages                      { get { return BootstrapperMetaReader.BundlePackages; } }

        public List<MsiPackage>         InitialBundlePackages               { get { return BootstrapperMetaReader.InitialBundlePackages; } }

        public string                   BundleDisplayName                   { get { return BootstrapperMetaReader.BundleDisplayName; } }

        public InstallerCatalogDocument InstallerCatalog                    { get { return BootstrapperMetaReader.InstallerCatalog; } set { BootstrapperMetaReader.InstallerCatalog  = value; } }

        /// <summary>
        /// Reads "WixBundleVersion" from the engine's version variables and yields an empty string
        /// when that variable is absent. It does not go through the meta reader, so it can be
        /// called while connecting without re-entering the lazy getter.
        /// </summary>
        public string                   BundleVersion                       { get { var version = string.Empty; var variables = InstallEngineWrapper.VersionVariables; if (variables.Contains("WixBundleVersion")) { version = variables["WixBundleVersion"].ToString(); } return version; } }

        public ProductCatalogDocument   ProductCatalog                      { get { return BootstrapperMetaReader.ProductCatalog; } set { BootstrapperMetaReader.ProductCatalog = value; } }

        private bool                    IsConnected                         { get; set; }

        /// <summary>
        /// Every delegating member, setters included, passes through this getter, so whichever
        /// member is touched first performs the connection.
        /// </summary>
        private IBootstrapperMetaReader BootstrapperMetaReader
        {
            get
            {
                if (IsConnected == false)
                {
                    // The flag is set before connecting because ConnectMetaReader reads this same
                    // property; otherwise it would recurse. It stays true even when the controller
                    // is not a product bootstrapper or the connection throws, so no retry ever
                    // happens.
                    IsConnected = true;

                    if (IsProductBootstrapper)
                    {
                        ConnectMetaReader();
                    }
                }

                return _bootstrapperMetaReader;
            }
        }

        public List<BalCondition>       BundleConditions { get { return BootstrapperMetaReader.BundleConditions; } set { BootstrapperMetaReader.BundleConditions = value; } }

        public string GetLocalizedString(string message, CultureInfo uiCulture)
        {
            return BootstrapperMetaReader.GetLocalizedString(message, uiCulture);
        }

        public bool OnProductSetupInformationArrival(string pathAndFilename)
        {
            var result = BootstrapperMetaReader.SetProductSetup(pathAndFilename);

            return result;
        }

        private void ConnectMetaReader()
        {
            var methodName = GetClassMethodInfo(MethodBase.GetCurrentMethod()?.Name);

            // Failures are logged and swallowed, leaving callers with whatever state the reader
            // holds after a failed connection.
            try
            {
                WixLogger.Info(methodName??"", $"Called. StackTrace={WixLogger.GetStringAsOneLineString(Environment.StackTrace)}");
                BootstrapperMetaReader.ConnectToPackages(InstallEngineWrapper.OriginalSourceFolder, BundleVersion);
            }
            catch (Exception e)
            {
                WixLogger.Exception(methodName ?? "", e);
            }
        }

        private string GetClassMethodInfo(string methodName)
        {
            return ReflectHelper.GetClassMethodInfo(GetType(), methodName);
        }
    }
}
