/*
 * Backs the uninstall question content. Show fills QuestionText from a resource format string
 * using Name. The two button commands log the click and raise UninstallRequested with true for
 * uninstall or false for cancel. Name must be set before Show, or it will be missing from the
 * text.
 */
#region

using System;
using System.Reflection;
using System.Windows.Input;
using CommonNetLib.MvvmFramework.Commands;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Interfaces;
using InstallerBL.Application.Metadata.Catalogs.BaseClasses;
using InstallerBL.Properties;
using InstallerNetLib.Helpers;
using InstallerNetLib.Logging;

#endregion

// ReSharper disable once CheckNamespace
namespace InstallerBL.Views.Dialogs;

public class SplashScreenQuestionViewModel : SplashScreenContentViewModel
{
    #region Fields

    private string _questionText;
    /// <summary>
    /// A per-instance GUID that ties this object's log lines together.
    /// </summary>
    private readonly string _aObjectId;

    #endregion

    #region Constructors

    public SplashScreenQuestionViewModel(IErrorManagerEvents errorManagerEvents, BaseViewModel parent)
        : base(errorManagerEvents, parent)
    {
        _aObjectId = Guid.NewGuid().ToString();

        // logging
        LogMessageInstantiatedView(MethodBase.GetCurrentMethod()?.Name);
    }
    #endregion

    #region Mit UI verbundene Member

    /// <summary>
    /// Each read of these properties builds a new command that wraps the click handler.
    /// </summary>
    public ICommand UninstallButtonClicked => new DelegateCommand(OnUninstallButtonClicked);
    public ICommand CancelButtonClicked => new DelegateCommand(OnCancelButtonClicked);
    /// <summary>
    /// The bool argument is true when the user chose to uninstall and false when the user
    /// cancelled.
    /// </summary>
    public event EventHandler<bool> UninstallRequested;
    protected virtual void OnUninstallRequested(bool uninstall) =>
        UninstallRequested?.Invoke(this, uninstall);


    private void OnUninstallButtonClicked()
    {
        LogMessageUninstallClicked(MethodBase.GetCurrentMethod()?.Name);
        OnUninstallRequested(true);
    }
    private void OnCancelButtonClicked()
    {
        LogMessageCancelClicked(MethodBase.GetCurrentMethod()?.Name);
        OnUninstallRequested(false);
    }

    #endregion

    #region Properties

    /// <summary>
    /// Read only inside Show. A null Name is formatted as an empty string.
    /// </summary>
    public string Name { get; set; }

    public string QuestionText
    {
        get => _questionText;

        set
        {
            _questionText = value;
            OnPropertyChanged(nameof(QuestionText));
        }
    }

    #endregion

    #region Methods

    public override void Show()
    {
        // The base Show runs first, and only then is the question text built.
        base.Show();

        QuestionText = string.Format(Resources.UninstallQuestion, Name);
    }

    #endregion

    #region Logging

    private void LogMessageInstantiatedView(string methodName) =>
        WixLogger.Info(GetClassMethodInfo(methodName), $"Instantiated ObjectId = '{_aObjectId}'");

    private void LogMessageCancelClicked(string methodName) =>
        WixLogger.Info(GetClassMethodInfo(methodName), $"Cancel clicked ObjectId = '{_aObjectId}'");

    private void LogMessageUninstallClicked(string methodName) =>
        WixLogger.Info(GetClassMethodInfo(methodName), $"Uninstall clicked ObjectId = '{_aObjectId}'");

    private string GetClassMethodInfo(string methodName) =>
        ReflectHelper.GetClassMethodInfo(GetType(), methodName);

    #endregion
}
