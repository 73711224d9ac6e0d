/*
 * Declares storage for installer settings: generic key/value parameters, the language code,
 * download cache path and whether to keep it, log path, level and whether to keep the log, plus
 * reading, serializing and deleting per-product state. Each Read method returns a bool and hands
 * its value through an out parameter, and each has a matching Write method.
 */
using InstallerBL.Application.Metadata.Catalogs.Bootstrap.Interfaces;
using InstallerNetLib.Definitions;

namespace InstallerBL.Interfaces
{
    public interface IPersistenceManager
    {
        /// <summary>
        /// Builds a product state from a unique id, its list of versions and the actual version,
        /// the type that Read, Serialize and DeleteProductStoreFile take.
        /// </summary>
        IProductState CreateProductState(string uniqueId, System.Collections.Generic.List<string> versions, string actualVersion);

        bool ReadParameterValue(string key, out string value);

        void WriteParameterValue(string key, string value);

        void DeleteSettings();

        bool ReadLanguageCode(out string languageCode);

        void WriteLanguageCode(string languageCode);

        bool Read(IProductState productState);

        bool Serialize(IProductState productState);

        void DeleteProductStoreFile(IProductState productState);

        bool ReadDownloadCachePath(out string downloadCachePath);

        void WriteDownloadCachePath(string downloadCachePath);

        bool ReadKeepDownloadCacheAfterInstallation(out bool keepDownloadCacheAfterInstallation);

        void WriteKeepDownloadCacheAfterInstallation(bool keepDownloadCacheAfterInstallation);

        bool ReadLogPath(out string logPath);

        void WriteLogPath(string logPath);

        bool ReadLogLevel(out ELogLevel logLevel);

        void WriteLogLevel(ELogLevel logLevel);

        bool ReadKeepLogAfterUninstall(out bool keepLogAfterUnInstallation);

        void WriteKeepLogAfterUninstall(bool keepLogAfterUnInstallation);
    }
}
