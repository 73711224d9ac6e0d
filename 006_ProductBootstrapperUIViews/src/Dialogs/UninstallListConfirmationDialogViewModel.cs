using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using CommonNetLib.MvvmFramework.Commands;
using CommonNetLib.MvvmFramework.Services;
using CommonNetLib.MvvmFramework.Services.Dialogs;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Interfaces;
using InstallerBL.Application.Common.Helpers;
using InstallerBL.Application.Metadata.Catalogs.BaseClasses;
using InstallerBL.Interfaces;
using ProductBootstrapperUI.Views.BaseClasses;

namespace ProductBootstrapperUI.Views.Dialogs
{
    #region Using

    #endregion Using

    /// <summary>
    /// View model for confirming a list of products to uninstall; OK raises Uninstall and Cancel
    /// raises Cancel after the dialog is closed.
    /// </summary>
    public class UninstallListConfirmationDialogViewModel : BaseViewModel
    {
        // parameters
        private readonly IBootstrapperManager _bootstrapperManager;

        // members
        private List<UiProduct> _products;

        /// <summary>
        /// Initializes a new instance of the UninstallListConfirmationDialogViewModel class.
        /// </summary>
        public UninstallListConfirmationDialogViewModel(
            IErrorManagerEvents errorManagerEvents,
            IBootstrapperManager bootstrapperManager)
            : base(errorManagerEvents)
        {
            _bootstrapperManager = bootstrapperManager;
        }

        #region Public Events

        /// <summary>
        /// Event is raised when uninstall is selected.
        /// </summary>
        public event EventHandler Uninstall;

        /// <summary>
        /// Event is raised when cancel is selected.
        /// </summary>
        public event EventHandler Cancel;

        #endregion Public Events

        #region Public Properties

        /// <summary>
        /// Gets or sets the products on the uninstall list.
        /// </summary>
        public List<UiProduct> Products
        {
            // Never returns null; an empty list is created on first read.
            get { return _products ?? (_products = new List<UiProduct>()); }
            set
            {
                _products = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets the name of the bundle whose products are removed; the question names it.
        /// </summary>
        public string BundleName => _bootstrapperManager?.BundleName;

        #endregion Public Properties

        #region Commands

        /// <summary>
        /// Gets the ButtonOkClicked command.
        /// </summary>
        public ICommand ButtonOkClicked => new DelegateCommand(OnButtonOkClicked, () => true);

        /// <summary>
        /// Gets the ButtonCancelClicked command.
        /// </summary>
        public ICommand ButtonCancelClicked => new DelegateCommand(OnButtonCancelClicked, () => true);

        #endregion Commands

        #region Public Methods

        /// <summary>
        /// Adds the product to the uninstall list.
        /// </summary>
        public void AddProduct(UiProduct product)
        {
            // A new list is built and assigned, rather than added to in place, so the setter
            // raises a change notice and bindings refresh. Duplicates and null are not filtered.
            List<UiProduct> tmpProducts = new List<UiProduct>(Products) { product };

            Products = tmpProducts;
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// executes the when ok clicked button command.
        /// </summary>
        private void OnButtonOkClicked()
        {
            var dialogService = CommonNetLib.MvvmFramework.Services.ServiceLocator.Resolve<IDialogService>();

            foreach (var dialogView in dialogService.Views)
            {
                if (dialogView is UninstallListConfirmationDialogView modelessUninstallListConfirmationDialogView)
                {
                    // The dialog is closed before Uninstall is raised; if no such view is open, no
                    // event is raised.
                    _bootstrapperManager?.SafeExecutionSync(modelessUninstallListConfirmationDialogView.Close);

                    OnUninstall();
                    break;
                }
            }
        }

        /// <summary>
        /// executes the when cancel clicked button command.
        /// </summary>
        private void OnButtonCancelClicked()
        {
            var dialogService = CommonNetLib.MvvmFramework.Services.ServiceLocator.Resolve<IDialogService>();

            foreach (var dialogView in dialogService.Views)
            {
                if (dialogView is UninstallListConfirmationDialogView modelessUninstallListConfirmationDialogView)
                {
                    _bootstrapperManager?.SafeExecutionSync(modelessUninstallListConfirmationDialogView.Close);

                    OnCancel();
                    break;
                }
            }
        }

        /// <summary>
        /// Raises the <see cref="Uninstall"/> event.
        /// </summary>
        protected virtual void OnUninstall()
        {
            Uninstall?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Raises the <see cref="Cancel"/> event.
        /// </summary>
        protected virtual void OnCancel()
        {
            Cancel?.Invoke(this, EventArgs.Empty);
        }

        #endregion Private Methods
    }
}
