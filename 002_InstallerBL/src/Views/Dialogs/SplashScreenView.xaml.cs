/*
 * Window code-behind that binds a SplashScreenViewModel, calls its Show on Loaded and its Hide on
 * Closed, and closes itself when the view model raises RequestDialogClose. Each instance logs its
 * construction with its own GUID.
 */
#region

using System;
using System.Reflection;
using System.Windows;
using CommonNetLib.MvvmFramework.Services;
using CommonNetLib.MvvmFramework.Services.Dialogs;
using InstallerNetLib.Helpers;
using InstallerNetLib.Logging;

#endregion

// ReSharper disable once CheckNamespace
namespace InstallerBL.Views.Dialogs;

public partial class SplashScreenView
{
    /// <summary>
    /// Identifies this window instance in the log.
    /// </summary>
    private readonly string _aObjectId;

    public SplashScreenView(SplashScreenViewModel viewModel)
    {
        _aObjectId = Guid.NewGuid().ToString();
        ServiceLocator.RegisterSingleton<IDialogService, DialogService>();

        InitializeComponent();
        DataContext = viewModel;

        Loaded += (sender, e) => viewModel.Show();
        Closed += (sender, e) => viewModel.Hide();

        // Hide runs before Close, and Close then raises Closed, so Hide is called again.
        viewModel.RequestDialogClose += (sender, args) =>
        {
            viewModel.Hide();
            Close();
        };

        // logging
        LogMessageInstantiatedView(MethodBase.GetCurrentMethod()?.Name);
    }

    #region Logging

    private void LogMessageInstantiatedView(string methodName) =>
        WixLogger.Info(GetClassMethodInfo(methodName), $"Instantiated ObjectId = '{_aObjectId}'");

    private string GetClassMethodInfo(string methodName) =>
        ReflectHelper.GetClassMethodInfo(GetType(), methodName);

    #endregion
}
