/*
 * One progress snapshot; the setters are internal, so only this assembly fills in the values.
 */
namespace InstallerBL.Application.Upgrade.Events
{
    public class DownloadProgressEventArgs : System.EventArgs
    {
        public double? ProgressPercentage { get; internal set; }
        public long TotalBytesDownloaded { get; internal set; }
        public long? TotalFileSize { get; internal set; }
    }
}
