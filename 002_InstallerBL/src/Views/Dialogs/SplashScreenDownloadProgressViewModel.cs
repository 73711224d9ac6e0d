/*
 * Splash content that shows the download as a progress value and a text line built from the byte
 * counts.
 */
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Interfaces;
using InstallerBL.Application.Common.Helpers;
using InstallerBL.Application.Metadata.Catalogs.BaseClasses;
using InstallerBL.Properties;

namespace InstallerBL.Views.Dialogs
{
    /// <summary>
    /// Splash content while the new installer version is downloaded.
    /// </summary>
    public class SplashScreenDownloadProgressViewModel : SplashScreenContentViewModel
    {
        private string _progressText;
        /// <summary>
        /// Both setters raise a change notification on every set, even when the value is the same.
        /// </summary>
        private double _progressPercentage;

        public SplashScreenDownloadProgressViewModel(IErrorManagerEvents errorManagerEvents, BaseViewModel parent) : base(errorManagerEvents, parent)
        {
        }

        public string ProgressText
        {
            get => _progressText;
            set
            {
                _progressText = value;
                OnPropertyChanged(nameof(ProgressText));
            }
        }

        public double ProgressPercentage
        {
            get => _progressPercentage;
            set
            {
                _progressPercentage = value;
                OnPropertyChanged(nameof(ProgressPercentage));
            }
        }

        /// <summary>
        /// E.g. "Downloading 1.5 MB / 3 MB (50 %)"; without a known total only the bytes received.
        /// </summary>
        public void SetDownloadState(long? totalFileSize, long totalBytesDownloaded, double? progressPercentage)
        {
            // A missing percentage shows as 0; it is set first so the text below prints the same
            // value.
            ProgressPercentage = progressPercentage ?? 0;

            string downloaded = FileHelper.ToFileSize(totalBytesDownloaded);
            // Example: 1,572,864 of 3,145,728 bytes at 49.6 gives a text ending in "(50 %)", since
            // the format rounds to a whole number; the size wording comes from
            // FileHelper.ToFileSize.
            ProgressText = totalFileSize.HasValue
                ? $"{Resources.Downloading} {downloaded} / {FileHelper.ToFileSize(totalFileSize.Value)} ({ProgressPercentage:0} %)"
                : $"{Resources.Downloading} {downloaded}";
        }
    }
}
