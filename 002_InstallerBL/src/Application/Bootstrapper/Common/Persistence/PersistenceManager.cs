/*
 * Stores installer preferences as key/value settings in a file and hands out product state
 * objects. These preferences are the language, the download cache path and whether to keep it, the
 * log path, the log level, and whether to keep the log after uninstall. Every typed accessor goes
 * through ReadParameterValue or WriteParameterValue. These first copy the installer compact name
 * into the lazily created Settings object once, then reload the file, so a write merges into what
 * is on disk before the whole set is serialized back. Product state creation is delegated to
 * ProductStates, and reading, saving and deleting a product state only act on the concrete
 * ProductState type. Subclasses can replace both helper objects through the virtual factory
 * methods.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using InstallerBL.Application.Bootstrapper.Common.Persistence.ProductStates;
using InstallerBL.Application.Bootstrapper.Common.Persistence.Settings;
using InstallerBL.Application.Metadata.Catalogs.Bootstrap.Interfaces;
using InstallerBL.Interfaces;
using InstallerInterfacesNetLib.WindowsInstaller;
using InstallerNetLib.Definitions;
using InstallerNetLib.Helpers;
using InstallerNetLib.Logging;
using ProductState = InstallerBL.Application.Metadata.Catalogs.Bootstrap.InstallationState.ProductState;

namespace InstallerBL.Application.Bootstrapper.Common.Persistence
{
    public class PersistenceManager : IPersistenceManager
    {
        private const string DownloadCachePathKeyName = "DownloadCachePath";
        private const string KeepDownloadCacheAfterInstallationKeyName = "KeepDownloadCacheAfterInstallation";
        private const string LanguageCodeKeyName = "LanguageCode";
        private const string LogPathKeyName = "LogPath";
        private const string LogLevelKeyName = "LogLevel";
        /// <summary>
        /// Prefix for per-product location keys built by GetKeyForProgramLocation, e.g. product id
        /// "abc" gives the key "LocationPath_abc".
        /// </summary>
        protected const string LocationPathProductPrefixKeyName = "LocationPath_";
        private const string KeepLogAfterUninstallKeyName = "KeepLogAfterUninstall";
        /// <summary>
        /// Backing fields, filled on first access through the Settings and ProductStates
        /// properties.
        /// </summary>
        private Settings.Settings _settingItems;
        private ProductStates.ProductStates _productStates;

        /// <summary>
        /// Leaves InstallerCompactName null, so any later file access throws ArgumentException in
        /// Settings unless InstallerVariables.InstallEngineWrapper is set.
        /// </summary>
        public PersistenceManager()
        {
            var methodInfo = MethodBase.GetCurrentMethod()?.Name;
            LogMessage(methodInfo, "Constructor 1 called. StackTrace: " + WixLogger.GetStringAsOneLineString(Environment.StackTrace));
        }

        public PersistenceManager(IInstallEngineWrapper installEngineWrapper)
        {
            var methodInfo = MethodBase.GetCurrentMethod()?.Name;
            // The engine variable may be missing, which is why the log line prints "null" for it.
            InstallerCompactName = installEngineWrapper.GetBurnVariable(InstallerVariables.WixInstallerCompactName);
            LogMessage(methodInfo, "Constructor 2 called. InstallerCompactName = " + (InstallerCompactName ?? "null") + " StackTrace: " + WixLogger.GetStringAsOneLineString(Environment.StackTrace));
        }

        public PersistenceManager(string installerCompactName)
        {
            var methodInfo = MethodBase.GetCurrentMethod()?.Name;
            InstallerCompactName = installerCompactName;
            LogMessage(methodInfo, "Constructor 3 called. InstallerCompactName = " + InstallerCompactName + ". StackTrace: " + WixLogger.GetStringAsOneLineString(Environment.StackTrace));
        }

        /// <summary>
        /// Set only by the constructors and copied into Settings by Initialize before the settings
        /// file path is first resolved.
        /// </summary>
        private string InstallerCompactName { get; }

        /// <summary>
        /// Created on first use through the virtual CreateSettings, so an override runs then and
        /// not during construction.
        /// </summary>
        private Settings.Settings Settings => _settingItems ?? (_settingItems = CreateSettings());

        private ProductStates.ProductStates ProductStates => _productStates ?? (_productStates = CreateProductStates());

        private bool Initialized { get; set; }

        protected virtual Settings.Settings CreateSettings()
        {
            return new Settings.Settings();
        }

        protected virtual ProductStates.ProductStates CreateProductStates()
        {
            return new ProductStates.ProductStates();
        }

        /// <summary>
        /// Returns null only if an overriding CreateProductStates returns null; otherwise the
        /// lookup and fallback logic lives in ProductStates.CreateProductState.
        /// </summary>
        public IProductState CreateProductState(string uniqueId, List<string> versions, string actualVersion)
        {
            IProductState productState = null;
            if (ProductStates != null)
            {
                productState = ProductStates.CreateProductState(uniqueId, versions, actualVersion);
            }

            return productState;
        }

        public bool ReadParameterValue(string key, out string value)
        {
            value = string.Empty;

            // Initialize must run before Settings.Read, because the file path is derived from
            // InstallerCompactName.
            if (!Initialized)
            {
                Initialize();
            }

            // read setting from file
            Settings.Read();

            // The result of Read is ignored: if the file is missing or unparsable, the lookup uses
            // whatever is already in memory, and a missing key gives false with an empty value.
            return Settings.Find(key, out value);
        }

        /// <summary>
        /// Reloads the file before changing one key because Serialize rewrites the whole file from
        /// memory; entries present only on disk would otherwise be dropped. A failed save is only
        /// logged by Serialize, so callers get no error.
        /// </summary>
        public void WriteParameterValue(string key, string value)
        {
            if (!Initialized)
            {
                Initialize();
            }

            // read actual settings from file
            Settings.Read();

            // write setting
            Settings.Write(key, value);

            // serialize
            Settings.Serialize();
        }

        /// <summary>
        /// Runs once per instance; later calls are no-ops thanks to the Initialized flag.
        /// </summary>
        private void Initialize()
        {
            if (!Initialized)
            {
                Settings.InstallerCompactName = InstallerCompactName;
                Initialized = true;
            }
        }

        /// <summary>
        /// Removes the settings file and also its containing directory.
        /// </summary>
        public void DeleteSettings()
        {
            var methodInfo = MethodBase.GetCurrentMethod()?.Name;
            LogMessage(methodInfo, "Called. StackTrace = " + WixLogger.GetStringAsOneLineString(Environment.StackTrace));
            if (!Initialized)
            {
                Initialize();
            }

            Settings.Delete();
        }

        public bool ReadLanguageCode(out string languageCode)
        {
            return ReadParameterValue(LanguageCodeKeyName, out languageCode);
        }

        public void WriteLanguageCode(string languageCode)
        {
            WriteParameterValue(LanguageCodeKeyName, languageCode);
        }

        /// <summary>
        /// Returns false for null or for any IProductState that is not the concrete ProductState,
        /// without reading anything.
        /// </summary>
        public bool Read(IProductState productState)
        {
            var result = false;
            if (productState is ProductState productState1)
            {
                result = productState1.Read();
            }

            return result;
        }

        public bool Serialize(IProductState productState)
        {
            var result = false;
            if (productState is ProductState productState1)
            {
                result = productState1.Serialize();
            }

            return result;
        }

        public void DeleteProductStoreFile(IProductState productState)
        {
            if (productState is ProductState productState1)
            {
                productState1.DeleteProductStoreFile();
            }
        }

        /// <summary>
        /// get the download cache path
        /// </summary>
        public bool ReadDownloadCachePath(out string downloadCachePath)
        {
            return ReadParameterValue(DownloadCachePathKeyName, out downloadCachePath);
        }

        public void WriteDownloadCachePath(string downloadCachePath)
        {
            WriteParameterValue(DownloadCachePathKeyName, downloadCachePath);
        }

        /// <summary>
        /// When the key is absent, resultValue is empty, so the output is false while the return
        /// value reports that nothing was stored.
        /// </summary>
        public bool ReadKeepDownloadCacheAfterInstallation(out bool keepDownloadCacheAfterInstallation)
        {
            var result = ReadParameterValue(KeepDownloadCacheAfterInstallationKeyName, out var resultValue);
            keepDownloadCacheAfterInstallation = IsStringRepresentingTrue(resultValue);

            return result;
        }

        public void WriteKeepDownloadCacheAfterInstallation(bool keepDownloadCacheAfterInstallation)
        {
            // Stored as "True" or "False", which IsStringRepresentingTrue matches
            // case-insensitively on read.
            WriteParameterValue(KeepDownloadCacheAfterInstallationKeyName, keepDownloadCacheAfterInstallation.ToString());
        }

        public bool ReadLogPath(out string logPath)
        {
            var resultOk = ReadParameterValue(LogPathKeyName, out logPath);

            // no log path was found - use default
            if (!resultOk)
            {
                // The default folder is supplied, but the method still returns false so callers
                // can tell it was not stored.
                logPath = InstallerVariables.DefaultLogFolderPath;
            }

            return resultOk;
        }

        public void WriteLogPath(string logPath)
        {
            WriteParameterValue(LogPathKeyName, logPath);
        }

        /// <summary>
        /// A missing key falls back to the Normal level, so the return value reports only whether
        /// the string converted to a level, not whether one was stored.
        /// </summary>
        public bool ReadLogLevel(out ELogLevel logLevel)
        {
            if (!ReadParameterValue(LogLevelKeyName, out string logLevelStr))
            {
                logLevelStr = WixLogger.ConvertToLogLevelToString(ELogLevel.Normal);
            }

            return WixLogger.ConvertToLogLevelEnumeration(logLevelStr, out logLevel);
        }

        public void WriteLogLevel(ELogLevel logLevel)
        {
            WriteParameterValue(LogLevelKeyName, WixLogger.ConvertToLogLevelToString(logLevel));
        }

        public bool ReadKeepLogAfterUninstall(out bool keepLogAfterUninstall)
        {
            var resultOk = ReadParameterValue(KeepLogAfterUninstallKeyName, out var valueStr);
            if (!resultOk)
            {
                // A missing key means false; the return value still reports that nothing was
                // stored.
                valueStr = bool.FalseString;
            }

            keepLogAfterUninstall = IsStringRepresentingTrue(valueStr);

            return resultOk;
        }

        public void WriteKeepLogAfterUninstall(bool keepLogAfterUninstall)
        {
            WriteParameterValue(KeepLogAfterUninstallKeyName, keepLogAfterUninstall.ToString());
        }

        private void LogMessage(string methodName, string message)
        {
            // Uses the runtime type, so a subclass name appears in the log prefix.
            var classMethodInfo = GetClassMethodInfo(methodName);
            WixLogger.Info(classMethodInfo ?? "", message);
        }

        protected string GetKeyForProgramLocation(string productUniqueId)
        {
            return LocationPathProductPrefixKeyName + productUniqueId;
        }

        /// <summary>
        /// Case-insensitive match with "True": "TRUE" gives true, while "1", "yes", null and empty
        /// give false.
        /// </summary>
        protected bool IsStringRepresentingTrue(string stringValue)
        {
            return !string.IsNullOrEmpty(stringValue) && stringValue.ToLower().Equals(bool.TrueString.ToLower());
        }

        private string GetClassMethodInfo(string methodName)
        {
            return ReflectHelper.GetClassMethodInfo(GetType(), methodName);
        }
    }
}
