/*
 * Declares the dialog manager. It registers for error messages through an IErrorSubscription and
 * switches views with a loaded callback. It shows and hides a splash screen that carries upgrade
 * state, download progress and progress text. It shows help with a close callback and returns a
 * user dialog response.
 */
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Interfaces;
using InstallerBL.Application.Upgrade.Definitions;
using InstallerBL.Application.Upgrade.Events;
using InstallerBL.Views.Dialogs;
using System;
using System.Windows;

namespace InstallerBL.Interfaces
{
	/// <summary>
	/// This interface presents the Msbc state engine handling the dialog views and their behavior.
	/// </summary>
	public interface IDialogManager
	{
        void RegisterEvents(IErrorSubscription errorSubscription);
        void UpdateModel();
        void ChangeView(RoutedEventHandler onViewLoaded);
        void ShowSplashScreen(bool upgrade, bool isEngineStartingInformationToBeShown);
        void HideSplashScreen();
        void SetUpgradeState(UpgradeStatus upgradeStatus);
        void OnUpgradeManagerDownloadProgressChanged(DownloadProgressEventArgs args);
        void SetSplashScreenProgressViewModel(string progressText);
        bool IsInhibitTimeElapsed();
        void ShowHelp(EventHandler onRequestCloseHelp);
        void ExecutePostGuiStartActions();
        UserDialogResponse ShowUserDialog();
    }
}
