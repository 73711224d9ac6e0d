/*
 * Backs the uninstall confirmation dialog. The OK and cancel commands each resolve the dialog
 * service, close the first open UninstallConfirmationDialogView through the bootstrapper manager,
 * and then raise Uninstall or Cancel. Those events are the only way subscribers learn which button
 * was chosen. If the dialog service holds no such view, nothing is closed and neither event is
 * raised.
 */
namespace ProductBootstrapperUI.Views.Dialogs
{
    using System;
    using System.Windows.Input;

    using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Interfaces;
    using InstallerBL.Application.Common.Helpers;
    using InstallerBL.Application.Metadata.Catalogs.BaseClasses;
    using InstallerBL.Interfaces;

    using CommonNetLib.MvvmFramework.Commands;
    using CommonNetLib.MvvmFramework.Services;
    using CommonNetLib.MvvmFramework.Services.Dialogs;

    /// <summary>
    /// ViewModel for UninstallConfirmationDialogView.
    /// </summary>
	public class UninstallConfirmationDialogViewModel : BaseViewModel
	{
		#region --- Private fields -----------------------------
        
        /// <summary>
        /// May be null. The close call is then skipped, but the Uninstall or Cancel event is still
        /// raised.
        /// </summary>
        private readonly IBootstrapperManager _bootstrapperManager;

		private string _title;

		#endregion --- Private fields ------------------------

		#region --- Constructor --------------------------------

		public UninstallConfirmationDialogViewModel(IErrorManagerEvents errorManagerEvents, IBootstrapperManager bootstrapperManager)
				: base(errorManagerEvents)
		{
            this._bootstrapperManager = bootstrapperManager;
		}

		#endregion --- Constructor -----------------------------

		#region --- Public properties --------------------------

		/// <summary>
		/// Raises a change notification on every set, even when the value is unchanged.
		/// </summary>
		public string Title
        {
            get { return _title; }
            set
            {
                _title = value;
                OnPropertyChanged(nameof(Title));
            }
        }

        /// <summary>
        /// Click event for the OK button.
        /// </summary>
        public ICommand ButtonOkClicked => new DelegateCommand(this.OnButtonOkClicked, () => true);

        /// <summary>
        /// Click event for the cancel button.
        /// </summary>
        public ICommand ButtonCancelClicked => new DelegateCommand(this.OnButtonCancelClicked, () => true);

		#endregion --- Public properties -----------------------

		#region --- Public Events ------------------------------

        /// <summary>
        /// Raised after the dialog is closed, with this view model as the sender and
        /// EventArgs.Empty.
        /// </summary>
        public event EventHandler Uninstall;
		public event EventHandler Cancel;

		#endregion --- Public Events ---------------------------

		#region --- Private methods ----------------------------

        /// <summary>
        /// Event called when clicked OK button.
        /// </summary>
		private void OnButtonOkClicked()
        {
	        // The view is looked up through the service rather than held here, so this view model
	        // keeps no reference to its window.
	        var dialogService = ServiceLocator.Resolve<IDialogService>();

	        // Stops at the first match, so only one confirmation view is closed even if several
	        // are open.
	        foreach (var item in dialogService.Views)
	        {
		        if (item is UninstallConfirmationDialogView view)
		        {
			        // The close is passed as a delegate to SafeExecutionSync, which runs it before
			        // OnUninstall. Handlers therefore see the dialog already closed.
			        this._bootstrapperManager?.SafeExecutionSync(view.Close);

			        this.OnUninstall();

			        break;
		        }
	        }
        }

        /// <summary>
        /// Event called when clicked cancel button.
        /// </summary>
        private void OnButtonCancelClicked()
        {
	        var dialogService = ServiceLocator.Resolve<IDialogService>();

	        foreach (var item in dialogService.Views)
	        {
		        if (item is UninstallConfirmationDialogView view)
		        {
			        // Mirrors the OK path and differs only in raising Cancel instead of Uninstall.
			        this._bootstrapperManager?.SafeExecutionSync(view.Close);

			        this.OnCancel();

			        break;
		        }
	        }
        }

		/// <summary>
		/// Raises the Uninstall event.
		/// </summary>
		protected virtual void OnUninstall()
		{
            // The null-conditional invoke makes this a no-op when nothing has subscribed.
            this.Uninstall?.Invoke((this), EventArgs.Empty);
		}

		/// <summary>
		/// Raises the Cancel event.
		/// </summary>
		protected virtual void OnCancel()
		{
            this.Cancel?.Invoke(this, EventArgs.Empty);
		}

		#endregion --- Private methods -------------------------
	}
}
