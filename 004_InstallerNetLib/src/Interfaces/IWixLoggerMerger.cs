/*
 * Operations on a LogIndex: archive logs, report the keep-log and keep-download-cache options
 * through out flags, and delete log, state and temporary files as well as a post-processor at a
 * path.
 */
using InstallerNetLib.Logging.LogModel;

namespace InstallerNetLib.Interfaces
{
  public interface IWixLoggerMerger
  {
    void CreateLogArchives(LogIndex logIndex, out bool keepLogAfterUninstall, out bool keepDownloadCacheAfterInstallation);
    void FindKeepOptions(LogIndex logIndex, out bool keepLogAfterUninstall, out bool keepDownloadCacheAfterInstallation);
    void CleanupLogFiles(LogIndex logIndex);
    void CleanupStateFiles(LogIndex logIndex);
    void DeletePostProcessorFromTempFolder(string path);
    void DeleteTempFiles(LogIndex logIndex);
  }
}
