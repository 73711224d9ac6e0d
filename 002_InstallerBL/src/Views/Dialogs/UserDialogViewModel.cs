/*
 * Hosts one swappable splash content view model inside a dialog and records the user's answer. A
 * caller picks the content with SetSplashScreenDowngradeCancelViewModel or
 * SetSplashScreenUninstallQuestionViewModel. Each of these creates its content lazily, wires the
 * content's events to set UserResponse and raise RequestDialogClose, and installs it through
 * SetContentViewModel. Show and Hide set Visible and forward the call to the current content, and
 * the content can also set Visible through ShowParentRequested. UserResponse changes only when the
 * question content answers; a downgrade cancel closes the dialog and leaves it Undefined.
 */
#region

using System;
using System.Diagnostics;
using System.Reflection;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Interfaces;
using InstallerBL.Application.Definitions;
using InstallerBL.Application.Metadata.Catalogs.BaseClasses;
using InstallerNetLib.Definitions;
using InstallerNetLib.Helpers;
using InstallerNetLib.Logging;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

#endregion

// ReSharper disable once CheckNamespace
namespace InstallerBL.Views.Dialogs;

public class UserDialogViewModel : BaseViewModel
{
    #region Fields

    private bool _visible;
    private string _appName;
    private string _appVersion;
    private SplashScreenContentViewModel _contentViewModel;
    private bool _isStartingInformationToBeShown;
    private SplashScreenQuestionViewModel _questionViewModel;
    private SplashScreenDowngradeViewModel _downgradeViewModel;
    private string _dravovanLogoIconName = UIConstants.DravovanLogoName;

    #endregion

    #region Constructors

    public UserDialogViewModel(IErrorManagerEvents errorManagerEvents, BaseViewModel parent, string infoString,
        string name, LaunchAction action, string version, string bootstrapperShortName) : base(errorManagerEvents, parent)
    {
        // Stays Undefined until the question content raises UninstallRequested.
        UserResponse = UserDialogResponse.Undefined;
        InfoString = infoString;
        Name = name;
        Action = action;
        Version = version;
        BootstrapperShortName = bootstrapperShortName;
    }
    #endregion

    #region Properties

    private string Name { get; }

    private LaunchAction Action { get; }

    private string Version { get; }

    private string BootstrapperShortName { get; }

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

    public UserDialogResponse UserResponse { get; private set; }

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

    public bool Visible
    {
        get
        {
            return _visible;
        }

        set
        {
            // Only a real change is logged, but PropertyChanged is raised on every set.
            if (_visible != value)
            {
                LogMessagePropertyChanging(MethodBase.GetCurrentMethod()?.Name, nameof(Visible), _visible, value);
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


    /// <summary>
    /// Each content object is created on first access and then reused, so repeated setup calls
    /// configure the same instance.
    /// </summary>
    private SplashScreenQuestionViewModel QuestionViewModel => _questionViewModel ?? (_questionViewModel = CreateSplashScreenQuestionViewModel());
    private SplashScreenDowngradeViewModel DowngradeViewModel => _downgradeViewModel ?? (_downgradeViewModel = CreateSplashScreenDowngradeViewModel());

    #endregion

    #region Events

    public event EventHandler RequestDialogClose;

    private void OnRequestDialogClose() =>
        RequestDialogClose?.Invoke(this, EventArgs.Empty);

    #endregion

    #region Methods

    public void SetSplashScreenDowngradeCancelViewModel()
    {
        DowngradeViewModel.Name = Name;
        // The resource text is formatted with the product name, which is the Name passed to the
        // constructor.
        DowngradeViewModel.MainText = string.Format(Properties.Resources.DowngradeInfo, Name);

        // Each call adds another handler to the cached instance.
        DowngradeViewModel.CancelRequested += (o, e) => OnRequestDialogClose();

        LogMessageSetupDialog(MethodBase.GetCurrentMethod()?.Name, Name);
        SetContentViewModel(DowngradeViewModel);
    }

    public void SetSplashScreenUninstallQuestionViewModel()
    {
        QuestionViewModel.Name = Name;

        QuestionViewModel.UninstallRequested += (o, uninstall) =>
        {
            // true maps to Uninstall and false to Cancel, and the close request follows so the
            // view can hide and close.
            UserResponse = uninstall ? UserDialogResponse.Uninstall : UserDialogResponse.Cancel;
            OnRequestDialogClose();
        };

        LogMessageSetupDialog(MethodBase.GetCurrentMethod()?.Name, Name);
        SetContentViewModel(QuestionViewModel);
    }

    private void SetContentViewModel(SplashScreenContentViewModel viewModel)
    {
        // Lets the content drive dialog visibility. For example, the progress content hides the
        // dialog while the lock mutex exists.
        viewModel.ShowParentRequested += (sender, show) => Visible = show;

        // The previous content is hidden before it is replaced. If the same instance is set again,
        // it is hidden and then kept as the current content.
        ContentViewModel?.Hide();
        ContentViewModel = viewModel;
    }

    /// <summary>
    /// Visible is set before the content's Show, which may change Visible again.
    /// </summary>
    public void Show()
    {
        Visible = true;
        ContentViewModel?.Show();
    }

    public void Hide()
    {
        // The content is hidden first, so any visibility request it makes while stopping is
        // overridden by the final false.
        ContentViewModel?.Hide();
        Visible = false;
    }

    #endregion

    #region Private helpers


    private SplashScreenQuestionViewModel CreateSplashScreenQuestionViewModel()
    {
        // Passes this dialog as the parent, so the content's ShowParentRequested reaches this
        // object once SetContentViewModel wires it.
        return new SplashScreenQuestionViewModel(ErrorManagerEvents, this);
    }

    private SplashScreenDowngradeViewModel CreateSplashScreenDowngradeViewModel()
    {
        return new SplashScreenDowngradeViewModel(ErrorManagerEvents, this);
    }

    #endregion

    #region Logging

    /// <summary>
    /// Logs which product name the splash content was set up for.
    /// </summary>
    private void LogMessageSetupDialog(string methodName, string name) =>
        WixLogger.Info(GetClassMethodInfo(methodName), $"setup splash screen for '{name}'");

    private void LogMessagePropertyChanging(string methodName, string propertyName, bool oldValue, bool newValue)
    {
        var classMethodInfo = GetClassMethodInfo(methodName);
        var stackTrace = WixLogger.GetStringAsOneLineString(Environment.StackTrace);

        WixLogger.Debug(classMethodInfo, $"Property '{propertyName}' changing from {oldValue} to {newValue}. StackTrace: {stackTrace}");
    }

    private string GetClassMethodInfo(string methodName) =>
        ReflectHelper.GetClassMethodInfo(GetType(), methodName);

    #endregion
}
