/*
 * Creates the splash screen, the user dialog, the help window and the error dialogs lazily, and
 * drives them for the bootstrapper. Each of the two view models is built once on first use and
 * shared by its view, so every later call changes that same instance. Calls that touch the splash
 * screen go through ApplicationDispatcher.SafeExecutionSync. Error messages arrive through the
 * endpoint that RegisterEvents subscribes, and each one opens a modal dialog owned by MainView.
 * Subclasses fill in UpdateModel, ChangeView, ExecutePostGuiStartActions and ShowUserDialog, and
 * may supply their own splash view through CreateSplashScreenView.
 */
using System;
using System.Windows;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.Message;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Interfaces;
using InstallerBL.Application.Common.Helpers;
using InstallerBL.Application.Upgrade.Definitions;
using DownloadProgressEventArgs = InstallerBL.Application.Upgrade.Events.DownloadProgressEventArgs;
using InstallerBL.Interfaces;
using InstallerBL.Properties;
using InstallerBL.Views.Dialogs.Common.Messages;
using InstallerBL.Views.Dialogs.ErrorMessages;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

namespace InstallerBL.Views.Dialogs
{
    /// <summary>
    /// Creates and shows the splash screen, the user dialog, the help window and the error dialogs.
    /// Calls from the business or engine threads are passed to the UI thread.
    /// </summary>
    public abstract class DialogManager : IDialogManager
    {
        /// <summary>
        /// Backing fields of the lazy properties below; each stays null until its property is first
        /// read.
        /// </summary>
        private SplashScreenViewModel _splashScreenViewModel;
        private SplashScreenView _splashScreenView;
        private UserDialogViewModel _userDialogViewModel;
        private UserDialogView _userDialogView;

        /// <summary>
        /// Only stores its arguments; no window or view model exists until a property is first
        /// read.
        /// </summary>
        protected DialogManager(IErrorManager errorManager, IErrorManagerEvents errorManagerEvents, ApplicationDispatcher applicationDispatcher, IBootstrapperManager bootstrapperManager,
            string infoString, string name, LaunchAction action, string version, string bootstrapperShortName)
        {
            ErrorManager = errorManager;
            ErrorManagerEvents = errorManagerEvents;
            ApplicationDispatcher = applicationDispatcher;
            BootstrapperManager = bootstrapperManager;
            InfoString = infoString;
            Name = name;
            Action = action;
            Version = version;
            BootstrapperShortName = bootstrapperShortName;
        }

        protected IErrorManager ErrorManager { get; }
        protected IErrorManagerEvents ErrorManagerEvents { get; }
        protected ApplicationDispatcher ApplicationDispatcher { get; }
        protected IBootstrapperManager BootstrapperManager { get; }
        private string InfoString { get; }
        private string Name { get; }
        private LaunchAction Action { get; }
        private string Version { get; }
        private string BootstrapperShortName { get; }

        /// <summary>
        /// The main window once one is shown; error dialogs are centred on it.
        /// </summary>
        protected Window MainView { get; set; }

        /// <summary>
        /// Built on first read with a null parent; AppName and AppVersion are set from Name and
        /// Version after the constructor has run.
        /// </summary>
        protected SplashScreenViewModel SplashScreenViewModel => _splashScreenViewModel ??= new SplashScreenViewModel(ErrorManagerEvents, null, InfoString, Name, Action, Version, BootstrapperShortName)
        {
            AppName = Name,
            AppVersion = Version
        };

        /// <summary>
        /// Created through the virtual factory, so a subclass's view is the one that is shown and
        /// hidden.
        /// </summary>
        private SplashScreenView SplashScreenView => _splashScreenView ??= CreateSplashScreenView();

        protected UserDialogViewModel UserDialogViewModel => _userDialogViewModel ??= new UserDialogViewModel(ErrorManagerEvents, null, InfoString, Name, Action, Version, BootstrapperShortName)
        {
            AppName = Name,
            AppVersion = Version
        };

        /// <summary>
        /// Reading this also builds UserDialogViewModel if it does not exist yet.
        /// </summary>
        protected UserDialogView UserDialogView => _userDialogView ??= new UserDialogView(UserDialogViewModel);

        protected virtual SplashScreenView CreateSplashScreenView()
        {
            return new SplashScreenView(SplashScreenViewModel);
        }

        /// <summary>
        /// The endpoint receives error messages from the subscription and raises EventArrived,
        /// which OnErrorMessageArrived turns into a dialog.
        /// </summary>
        public void RegisterEvents(IErrorSubscription errorSubscription)
        {
            var endpoint = new GuiErrorMessageEndpoint(ErrorManager, BootstrapperManager, ApplicationDispatcher);
            endpoint.EventArrived += OnErrorMessageArrived;
            errorSubscription.SubscribeToErrorMessages(endpoint);
        }

        public virtual void UpdateModel()
        {
        }

        public virtual void ChangeView(RoutedEventHandler onViewLoaded)
        {
        }

        public virtual void ExecutePostGuiStartActions()
        {
        }

        public void ShowSplashScreen(bool upgrade, bool isEngineStartingInformationToBeShown)
        {
            // The flag and the progress content are set before Show, so the window opens with its
            // final content.
            ApplicationDispatcher.SafeExecutionSync(() =>
            {
                SplashScreenViewModel.IsStartingInformationToBeShown = isEngineStartingInformationToBeShown;
                UpdateSplashScreen(upgrade);
                SplashScreenView.Show();
            });
        }

        /// <summary>
        /// Puts the progress content in place: "Installing" while an upgrade installs, else "Preparing".
        /// </summary>
        protected void UpdateSplashScreen(bool upgrade)
        {
            // Example: upgrade true puts the Installing text in place, false the Preparing text.
            SplashScreenViewModel.SetSplashScreenProgressViewModel(upgrade ? Resources.Installing : Resources.Preparing);
        }

        public void HideSplashScreen()
        {
            // Reads the field, not the property, so hiding before any show creates no view; a null
            // field leaves nothing to hide.
            ApplicationDispatcher.SafeExecutionSync(() => _splashScreenView?.Hide());
        }

        public void SetUpgradeState(UpgradeStatus upgradeStatus)
        {
            ApplicationDispatcher.SafeExecutionSync(() => SplashScreenViewModel.SetUpgradeState(upgradeStatus));
        }

        public void OnUpgradeManagerDownloadProgressChanged(DownloadProgressEventArgs args)
        {
            // The three values are handed on unchanged; the text is built in the view model.
            ApplicationDispatcher.SafeExecutionSync(() => SplashScreenViewModel.SetUpgradeDownloadState(args.TotalFileSize, args.TotalBytesDownloaded, args.ProgressPercentage));
        }

        public void SetSplashScreenProgressViewModel(string progressText)
        {
            ApplicationDispatcher.SafeExecutionSync(() => SplashScreenViewModel.SetSplashScreenProgressViewModel(progressText));
        }

        public bool IsInhibitTimeElapsed()
        {
            // Not passed through the dispatcher; if no splash screen was shown yet, this call
            // builds the view model.
            return SplashScreenViewModel.IsInhibitTimeElapsed();
        }

        /// <summary>
        /// Closing the help window calls onRequestCloseHelp, which ends the run.
        /// </summary>
        public void ShowHelp(EventHandler onRequestCloseHelp)
        {
            var helpView = new HelpView(new HelpViewModel(ErrorManagerEvents));
            // Forwards the window's own sender and arguments; a null callback is skipped.
            helpView.Closed += (sender, args) => onRequestCloseHelp?.Invoke(sender, args);
            helpView.Show();
        }

        /// <summary>
        /// Only the installer bootstrapper asks; without a question the answer stays Undefined.
        /// </summary>
        public virtual UserDialogResponse ShowUserDialog()
        {
            return UserDialogResponse.Undefined;
        }

        /// <summary>
        /// Puts the uninstall question, or for any other action the downgrade notice, in place.
        /// </summary>
        protected void UpdateUserDialog()
        {
            // Example: an Uninstall run shows the question; Install, Repair or any other action
            // shows the downgrade notice.
            if (Action == LaunchAction.Uninstall)
            {
                UserDialogViewModel.SetSplashScreenUninstallQuestionViewModel();
            }
            else
            {
                UserDialogViewModel.SetSplashScreenDowngradeCancelViewModel();
            }
        }

        /// <summary>
        /// The dialog is modal on the UI thread; the option chosen is written into the message,
        /// which the endpoint hands back to the engine.
        /// </summary>
        private void OnErrorMessageArrived(object sender, ErrorMessageEventArgs args)
        {
            ApplicationDispatcher.SafeExecutionSync(() => ShowErrorMessage(args.ErrorMessage));
        }

        private void ShowErrorMessage(ErrorMessage errorMessage)
        {
            // A new view model for each message, initialised from it before the view binds to it.
            var viewModel = new ErrorMessageConfirmationDialogViewModel(ErrorManagerEvents);
            viewModel.Initialize(errorMessage);
            // While MainView is still null the dialog opens without an owner.
            new ErrorMessageConfirmationDialogView(viewModel) { Owner = MainView }.ShowDialog();
        }
    }
}
