/*
 * Holds the splash screen's state: its visibility, the app name and version, the logo icon name
 * and a swappable content view model. Callers push progress text or upgrade events in, and these
 * methods either replace the content with a progress or download-progress view model or update the
 * current one in place. Content changes restart _inhibitTimer, and IsInhibitTimeElapsed reports
 * whether more than 1.5 seconds have passed since the last restart. Each instance logs through
 * WixLogger under its own GUID, so separate instances can be told apart in the log.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Interfaces;
using InstallerBL.Application.Definitions;
using InstallerBL.Application.Metadata.Catalogs.BaseClasses;
using InstallerBL.Application.Upgrade.Definitions;
using InstallerBL.Properties;
using InstallerNetLib.Logging;
using InstallerNetLib.Helpers;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

namespace InstallerBL.Views.Dialogs
{
    public class SplashScreenViewModel : BaseViewModel
    {
        private bool _visible;
        private string _appName;
        private string _appVersion;
        private SplashScreenContentViewModel _contentViewModel;
        private string _dravovanLogoIconName = UIConstants.DravovanLogoName;
        private bool _isStartingInformationToBeShown;
        /// <summary>
        /// Replaced by a new running Stopwatch whenever the content is replaced or its text or
        /// finished state is set here; download progress updates do not restart it. It starts at
        /// construction, so the first 1.5 seconds also count as inhibited.
        /// </summary>
        private Stopwatch _inhibitTimer = Stopwatch.StartNew();
        /// <summary>
        /// A fresh GUID per instance, written to the log at construction.
        /// </summary>
        private readonly string _aObjectId;

        public event EventHandler RequestDialogClose;

        private string Name { get; }
        private LaunchAction Action { get; }
        private string Version { get; }
        private string BootstrapperShortName { get; }
        /// <summary>
        /// Copied into each new progress view model when that view model is created.
        /// </summary>
        public bool IsStartingInformationToBeShown
        {
            get => _isStartingInformationToBeShown;
            set
            {
                _isStartingInformationToBeShown = value;
                OnPropertyChanged(nameof(IsStartingInformationToBeShown));
            }
        }

        private string InfoString { get; }

        /// <summary>
        /// GetCurrentMethod inside a constructor yields the name .ctor, which is what the
        /// instantiation log line records.
        /// </summary>
        public SplashScreenViewModel(IErrorManagerEvents errorManagerEvents, BaseViewModel parent, string infoString, string name, LaunchAction action, string version, string bootstrapperShortName) : base(errorManagerEvents, parent)
        {
            _aObjectId = Guid.NewGuid().ToString();
            InfoString = infoString;
            Name = name;
            Action = action;
            Version = version;
            BootstrapperShortName = bootstrapperShortName;

            LogMessageInstantiatedView(MethodBase.GetCurrentMethod()?.Name);
        }

        public string AppName
        {
            get => _appName;
            set
            {
                _appName = value;
                OnPropertyChanged(nameof(AppName));
            }
        }

        public string AppVersion
        {
            get => _appVersion;
            set
            {
                _appVersion = value;
                OnPropertyChanged(nameof(AppVersion));
            }
        }

        /// <summary>
        /// Logs only real changes, with the method name set_Visible and a one-line stack trace, but
        /// raises PropertyChanged on every set.
        /// </summary>
        public bool Visible
        {
            get => _visible;
            set
            {
                if (_visible != value)
                {
                    LogMessagePropertyChanging(MethodBase.GetCurrentMethod()?.Name, "Visible", _visible, value);
                }
                _visible = value;
                OnPropertyChanged(nameof(Visible));
            }
        }
        public SplashScreenContentViewModel ContentViewModel
        {
            get => _contentViewModel;
            set
            {
                _contentViewModel = value;
                OnPropertyChanged(nameof(ContentViewModel));
            }
        }

        public string DravovanLogoIconName
        {
            get => _dravovanLogoIconName;
            set
            {
                _dravovanLogoIconName = value;
                OnPropertyChanged(nameof(DravovanLogoIconName));
            }
        }

        private void OnRequestDialogClose()
        {
            RequestDialogClose?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// If the content is already a progress view model, its text is replaced, and the timer
        /// restarted, only when GenerateProgressText produces something different, so repeating the
        /// same text keeps the timer running. Otherwise a new progress view model replaces whatever
        /// content is shown. It takes Action and the current IsStartingInformationToBeShown value
        /// at creation, and later changes to that flag do not reach it.
        /// </summary>
        public void SetSplashScreenProgressViewModel(string progressText)
        {
            if (ContentViewModel is SplashScreenProgressViewModel splashScreenProgressViewModel)
            {
                string progressTextString = splashScreenProgressViewModel.GenerateProgressText(progressText);
                if (!Equals(splashScreenProgressViewModel.ProgressText, progressTextString))
                {
                    splashScreenProgressViewModel.ProgressText = progressTextString;
                    _inhibitTimer = Stopwatch.StartNew();
                }
            }
            else
            {
                var newSplashScreenProgressViewModel = new SplashScreenProgressViewModel(ErrorManagerEvents, this, progressText);

                newSplashScreenProgressViewModel.Action = Action;
                newSplashScreenProgressViewModel.IsEngineStartingInformationToBeShown = IsStartingInformationToBeShown;

                SetContentViewModel(newSplashScreenProgressViewModel);
                _inhibitTimer = Stopwatch.StartNew();
            }
        }

        /// <summary>
        /// The content view model controls the splash screen's visibility through
        /// ShowParentRequested, which sets Visible. The timer restart here covers every content
        /// replacement.
        /// </summary>
        private void SetContentViewModel(SplashScreenContentViewModel viewModel)
        {
            viewModel.ShowParentRequested += (sender, show) => { Visible = show; };
            ContentViewModel = viewModel;
            _inhibitTimer = Stopwatch.StartNew();
        }

        /// <summary>
        /// Makes the splash visible before telling the content; Hide does the reverse, telling the
        /// content first and then hiding.
        /// </summary>
        public void Show()
        {
            Visible = true; 
            ContentViewModel?.Show();
        }

        public void Hide()
        {
            ContentViewModel?.Hide();
            Visible = false;
        }

        /// <summary>
        /// The current content is captured once, before the switch. Started and DownloadStarted
        /// always install a fresh download-progress view model with the downloading text, even if
        /// one is already shown. FileSystemError switches to plain progress with an error text. The
        /// finished and failed statuses only update an existing download-progress view model and do
        /// nothing otherwise; any other status is only logged.
        /// </summary>
        public void SetUpgradeState(UpgradeStatus status)
        {
            LogMessageChangingUpgradeStatus(MethodBase.GetCurrentMethod()?.Name, status);
            var downloadProgressViewModel = ContentViewModel as SplashScreenDownloadProgressViewModel;
            switch (status)
            {
                case UpgradeStatus.Started:
                case UpgradeStatus.DownloadStarted:
                    var splashScreenDownloadProgressViewModel = new SplashScreenDownloadProgressViewModel(ErrorManagerEvents, this);
                    SetContentViewModel(splashScreenDownloadProgressViewModel);
                    splashScreenDownloadProgressViewModel.ProgressText = Resources.Downloading;
                    break;

                case UpgradeStatus.FileSystemError:
                    SetSplashScreenProgressViewModel(Resources.FileSystemError);
                    break;

                case UpgradeStatus.DownloadFinished:
                    if (downloadProgressViewModel != null)
                    {
                        // Finished is shown as 0 bytes of 0 at 100 percent.
                        const long downloadFinished = 0L;
                        const double hundredPercent = 100d;
                        downloadProgressViewModel.SetDownloadState(downloadFinished, downloadFinished, hundredPercent);
                        _inhibitTimer = Stopwatch.StartNew();
                    }
                    break;

                case UpgradeStatus.DownloadFailed:
                    if (downloadProgressViewModel != null)
                    {
                        downloadProgressViewModel.ProgressText = Resources.UpgradeDownloadFailed;
                        _inhibitTimer = Stopwatch.StartNew();
                    }
                    break;

                case UpgradeStatus.PayloadExecFailed:
                    if (downloadProgressViewModel != null)
                    {
                        downloadProgressViewModel.ProgressText = Resources.UpgradeExecFailed;
                        _inhibitTimer = Stopwatch.StartNew();
                    }
                    break;
            }
        }

        /// <summary>
        /// Forwards progress only while the download-progress view model is shown. Otherwise, for
        /// example after FileSystemError switched to plain progress, the update is dropped and the
        /// wrong content type is logged.
        /// </summary>
        public void SetUpgradeDownloadState(long? totalFileSize, long totalBytesDownloaded, double? progressPercentage)
        {
            string methodName = MethodBase.GetCurrentMethod()?.Name;
            if (ContentViewModel is SplashScreenDownloadProgressViewModel contentViewModel)
            {
                LogMessageDownloadProgress(methodName, totalFileSize, totalBytesDownloaded, progressPercentage);
                contentViewModel.SetDownloadState(totalFileSize, totalBytesDownloaded, progressPercentage);
            }
            else
            {
                LogMessageWrongViewModel(methodName, totalFileSize, totalBytesDownloaded, progressPercentage);
            }
        }

        /// <summary>
        /// The check is strictly greater than 1500 ms: a change made 1500 ms ago still gives false,
        /// while 1501 ms gives true. A null timer counts as elapsed.
        /// </summary>
        public bool IsInhibitTimeElapsed()
        {
            bool inhibitTimeElapsed = true;

            if (_inhibitTimer != null)
            {
                inhibitTimeElapsed = _inhibitTimer.ElapsedMilliseconds > 1500;
            }

            return inhibitTimeElapsed;
        }

        private void LogMessageInstantiatedView(string methodName)
        {
            string classMethodName = GetClassMethodInfo(methodName);
            var aMessage = $"Instantiated ObjectId = '{_aObjectId}'";
            WixLogger.Info(classMethodName ?? "", aMessage);
        }

        /// <summary>
        /// The stack trace is flattened to one line by WixLogger before being logged at Debug
        /// level.
        /// </summary>
        private void LogMessagePropertyChanging(string methodName, string propertyName, bool oldValue, bool newValue)
        {
            string classMethodName = GetClassMethodInfo(methodName);
            string stackTrace = WixLogger.GetStringAsOneLineString(Environment.StackTrace);
            WixLogger.Debug(classMethodName, $"Property '{propertyName}' changing from {oldValue} to {newValue}. StackTrace: {stackTrace}");
        }

        /// <summary>
        /// Writes Null or the content's type name, then the values, with a missing size or
        /// percentage shown as -1.
        /// </summary>
        private void LogMessageWrongViewModel(string methodName, long? totalFileSize, long totalBytesDownloaded, double? progressPercentage)
        {
            string classMethodName = GetClassMethodInfo(methodName);

            var sbTextWithContentViewModel = new System.Text.StringBuilder();
            sbTextWithContentViewModel.Append("Wrong ViewModel for Download progress event: ");
            if (ContentViewModel == null)
            {
                sbTextWithContentViewModel.Append("Null");
            }
            else
            {
                sbTextWithContentViewModel.Append(ContentViewModel.GetType());
            }
            sbTextWithContentViewModel.Append($"Download progress TotalFileSize: {totalFileSize ?? -1}, TotalBytesDownloaded: {totalBytesDownloaded}, ProgressPercentage {progressPercentage ?? -1}");
            WixLogger.Info(classMethodName, sbTextWithContentViewModel.ToString());
        }

        /// <summary>
        /// Logs each progress update at Info level; a null total size or percentage appears as -1.
        /// </summary>
        private void LogMessageDownloadProgress(string methodName, long? totalFileSize, long totalBytesDownloaded, double? progressPercentage)
        {
            string classMethodName = GetClassMethodInfo(methodName);
            WixLogger.Info(classMethodName, $"Download progress TotalFileSize: {totalFileSize ?? -1}, TotalBytesDownloaded: {totalBytesDownloaded}, ProgressPercentage {progressPercentage ?? -1}");
        }

        private void LogMessageChangingUpgradeStatus(string methodName, UpgradeStatus status)
        {
            string classMethodName = GetClassMethodInfo(methodName);
            WixLogger.Info(classMethodName, $"Set upgrade status to {status}");
        }

        /// <summary>
        /// Uses the runtime type, so a derived class is logged under its own name.
        /// </summary>
        private string GetClassMethodInfo(string methodName)
        {
            return ReflectHelper.GetClassMethodInfo(GetType(), methodName);
        }
    }
}
