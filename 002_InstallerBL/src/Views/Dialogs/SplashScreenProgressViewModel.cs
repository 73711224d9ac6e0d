/*
 * Drives a progress splash content that shows a status text ending in an ellipsis and spins an
 * icon by advancing RotateAngle on a dispatcher timer. It also polls a named mutex in the
 * background and tells the parent whether to be visible. Show asks the parent to appear, resets
 * the angle to 90, then starts the timer and the poll loop. Hide stops the timer, cancels the poll
 * loop and waits for it to end, then asks the parent to hide. The poll task and its cancellation
 * source are replaced together, so each Show restarts exactly one loop.
 */
#region

using System;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;
using CommonNetLib.MvvmFramework.Commands;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Interfaces;
using InstallerBL.Application.Definitions;
using InstallerBL.Application.Metadata.Catalogs.BaseClasses;
using InstallerBL.Properties;
using InstallerNetLib.Definitions;
using InstallerNetLib.Helpers;
using InstallerNetLib.Logging;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

#endregion

// ReSharper disable once CheckNamespace
namespace InstallerBL.Views.Dialogs;

public class SplashScreenProgressViewModel : SplashScreenContentViewModel
{
    #region Fields

    /// <summary>
    /// Replaced on every StartWatchTask, but only after the task that reads it has finished.
    /// </summary>
    private CancellationTokenSource _cancellationTokenSource;
    private string _progressText;
    /// <summary>
    /// Starts as an already completed task, so StopwatchTask can check IsCompleted before any Show
    /// without a null check.
    /// </summary>
    private Task _watchTask;
    private double _rotateAngle;
    private DispatcherTimer _rotateAngleTimer;
    /// <summary>
    /// A new GUID per instance, written into each log line so that messages from one object can be
    /// matched.
    /// </summary>
    private readonly string _aObjectId;
    private string _rotateIconName = UIConstants.RotateClockwiseIconName;

    #endregion

    #region Constructors

    public SplashScreenProgressViewModel(IErrorManagerEvents errorManagerEvents, BaseViewModel parent, string progressText)
        : base(errorManagerEvents, parent)
    {
        _aObjectId = Guid.NewGuid().ToString();

        _cancellationTokenSource = new CancellationTokenSource();
        _watchTask = Task.CompletedTask;
        // For example "Installing" becomes "Installing...", and null or empty input gives an empty
        // text.
        ProgressText = GenerateProgressText(progressText);

        // logging
        LogMessageInstantiatedView(MethodBase.GetCurrentMethod()?.Name);
    }

    #endregion

    #region Properties

    public bool IsEngineStartingInformationToBeShown { get; set; }

    public LaunchAction Action { get; set; }

    public string ProgressText
    {
        get => _progressText;

        set
        {
            // Logs the old and new text with a one-line stack trace at debug level before the
            // value is stored.
            LogMessagePropertyChanging(MethodBase.GetCurrentMethod()?.Name, nameof(ProgressText), _progressText, value);

            _progressText = value;
            OnPropertyChanged(nameof(ProgressText));
        }
    }

    public double RotateAngle
    {
        get => _rotateAngle;

        set
        {
            _rotateAngle = value;
            OnPropertyChanged(nameof(RotateAngle));
        }
    }

    public string RotateIconName
    {
        get => _rotateIconName;

        set
        {
            _rotateIconName = value;
            OnPropertyChanged(nameof(RotateIconName));
        }
    }

    #endregion

    #region Events handling

    /// <summary>
    /// Each tick adds 3 degrees, and the angle keeps growing past 360 rather than wrapping.
    /// </summary>
    private void OnRotateAngleTimerElapsed(object sender, EventArgs e) =>
        RotateAngle += 3;

    #endregion

    #region Methods

    private void StopwatchTask()
    {
        // Cancels and waits only when a loop is running. Wait blocks the caller until the loop
        // checks the token, which can take up to one 100 ms delay.
        if (!_watchTask.IsCompleted)
        {
            _cancellationTokenSource.Cancel();
            _watchTask.Wait();
        }
    }

    private void StartWatchTask()
    {
        StopwatchTask();
        // The old source is disposed only after its loop has stopped, so the loop never reads a
        // disposed source.
        _cancellationTokenSource.Dispose();
        _cancellationTokenSource = new CancellationTokenSource();

        _watchTask = Task.Run(async () =>
        {
            do
            {
                // If a mutex with this name already exists, the parent is asked to hide; otherwise
                // it is asked to show. The check repeats about every 100 ms, and the opened handle
                // is discarded.
                if (Mutex.TryOpenExisting(InstallerConstants.UiProductsLockName, out _))
                {
                    OnShowParentRequested(false);
                }
                else
                {
                    OnShowParentRequested(true);
                }

                // The delay takes no token, so cancellation is noticed only after the delay ends.
                await Task.Delay(100);
            } while (!_cancellationTokenSource.IsCancellationRequested);
        });
    }

    private void StartRotation()
    {
        // Stopping the previous timer keeps a repeated Show from running two timers at once.
        _rotateAngleTimer?.Stop();

        // The timer belongs to the calling thread's dispatcher, so Tick and the RotateAngle
        // updates run on that thread. At 3 degrees per 2.78 ms tick the nominal rate is about 1080
        // degrees per second, but the dispatcher may tick less often.
        _rotateAngleTimer = new DispatcherTimer(DispatcherPriority.Normal)
        {
            Interval = TimeSpan.FromMilliseconds(2.7777777777777777)
        };

        _rotateAngleTimer.Tick += OnRotateAngleTimerElapsed;
        _rotateAngleTimer.Start();
    }

    private void StopRotation() =>
        _rotateAngleTimer?.Stop();


    public string GenerateProgressText(string inputString)
    {
        var result = string.Empty;

        return !string.IsNullOrEmpty(inputString) ? inputString + "..." : result;
    }

    public override void Show()
    {
        MogMessageShowCalled(MethodBase.GetCurrentMethod()?.Name);

        // The parent becomes visible at once, before the first mutex check may hide it again.
        OnShowParentRequested(true);

        RotateAngle = 90;
        StartRotation();

        StartWatchTask();
    }

    public override void Hide()
    {
        MogMessageHideCalled(MethodBase.GetCurrentMethod()?.Name);

        StopRotation();

        StopwatchTask();
        // Runs after the poll loop has stopped, so a late check from the loop cannot show the
        // parent again.
        OnShowParentRequested(false);
    }

    #endregion

    #region Logging

    private void LogMessageInstantiatedView(string methodName) =>
        WixLogger.Info(GetClassMethodInfo(methodName), $"Instantiated ObjectId = '{_aObjectId}'");

    private void MogMessageShowCalled(string methodName) =>
        WixLogger.Info(GetClassMethodInfo(methodName), $"Show called ObjectId = '{_aObjectId}'");

    private void MogMessageHideCalled(string methodName) =>
        WixLogger.Info(GetClassMethodInfo(methodName), $"Hide called ObjectId = '{_aObjectId}'");

    private void LogMessagePropertyChanging(string methodName, string propertyName, string oldValue, string newValue)
    {
        var classMethodInfo = GetClassMethodInfo(methodName);
        var stackTrace = WixLogger.GetStringAsOneLineString(Environment.StackTrace);

        oldValue = string.IsNullOrEmpty(oldValue) ? "null" : oldValue;
        newValue = string.IsNullOrEmpty(newValue) ? "null" : newValue;

        WixLogger.Debug(classMethodInfo, $"Property '{propertyName}' changing from {oldValue} to {newValue}. StackTrace: {stackTrace}");
    }

    private string GetClassMethodInfo(string methodName) =>
        ReflectHelper.GetClassMethodInfo(GetType(), methodName);

    #endregion
}
