/*
 * Drives the package-removal confirmation dialog. A caller sets PackageName and then UseCases; the
 * UseCases setter removes duplicate use cases and rebuilds Title and Description from resource
 * templates by replacing the [Component] and [UseCases] placeholders. The two button commands find
 * the open MsiPackageRemoveDialogView among the dialog service's views, close it through the
 * bootstrapper manager, and raise Remove or Cancel so the caller can act on the choice.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows;
using System.Windows.Input;
using CommonNetLib.MvvmFramework.Commands;
using CommonNetLib.MvvmFramework.Services;
using CommonNetLib.MvvmFramework.Services.Dialogs;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Interfaces;
using InstallerBL.Application.Common.Helpers;
using InstallerBL.Application.Metadata.Catalogs.BaseClasses;
using InstallerBL.Application.Metadata.Catalogs.Product.UseCases;
using InstallerBL.Interfaces;

namespace ProductBootstrapperUI.Views.Dialogs
{
    #region Using

    #endregion Using

    public class MsiPackageRemoveDialogViewModel : BaseViewModel
    {
        /// <summary>
        /// These placeholders are replaced with an ordinal, case-sensitive match, so the resource
        /// templates must contain exactly this text or the placeholder stays in the output.
        /// </summary>
        private const string ComponentTag = "[Component]";
        private const string UseCasesTag = "[UseCases]";

        // parameters
        private readonly IBootstrapperManager _bootstrapperManager;

        // members
        private string _packageName;
        private List<UseCase> _useCases;
        private string _description;
        private string _title;

        /// <summary>
        /// Initializes a new instance of the MsiPackageRemoveDialogViewModel class.
        /// </summary>
        public MsiPackageRemoveDialogViewModel(
            IErrorManagerEvents errorManagerEvents,
            IBootstrapperManager bootstrapperManager)
            : base(errorManagerEvents)
        {
            _bootstrapperManager = bootstrapperManager;
        }

        /// <summary>
        /// Gets or sets the component name.
        /// </summary>
        public string PackageName
        {
            get { return _packageName; }
            set
            {
                _packageName = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the associated use cases.
        /// </summary>
        public List<UseCase> UseCases
        {
            // Never returns null: an empty list is created and stored on first read.
            get { return _useCases ?? (_useCases = new List<UseCase>()); }
            set
            {
                // The list is deduplicated first, then Description and Title are regenerated from
                // it and from the current PackageName, so PackageName must already be set; setting
                // PackageName afterwards refreshes neither text. The value must not be null, since
                // CreateUseCaseList enumerates it.
                _useCases = CreateUseCaseList(value);
                OnPropertyChanged();
                Description = GenerateDescription();
                Title = GenerateTitle();
            }
        }

        /// <summary>
        /// Gets the title.
        /// </summary>
        public string Title
        {
            get
            {
                return _title;
            }
            set
            {
                _title = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets the description.
        /// </summary>
        public string Description
        {
            get
            {
                return _description;
            }
            set
            {
                _description = value;
                OnPropertyChanged();
            }
        }

        #region Public Events

        /// <summary>
        /// Event is raised when remove is selected.
        /// </summary>
        public event EventHandler Remove;

        /// <summary>
        /// Event is raised when cancel is selected.
        /// </summary>
        public event EventHandler Cancel;

        #endregion Public Events

        #region Commands

        /// <summary>
        /// Gets the ButtonRemoveAllClicked command.
        /// </summary>
        public ICommand ButtonRemoveAllClicked => new DelegateCommand(OnButtonRemoveAllClicked, () => true);

        /// <summary>
        /// Gets the ButtonCancelClicked command.
        /// </summary>
        public ICommand ButtonCancelClicked => new DelegateCommand(OnButtonCancelClicked, () => true);

        #endregion Commands

        #region Private Methods

        private string GenerateTitle()
        {
            // Replaces every [Component] in the RemovingPackage resource with PackageName; a null
            // PackageName removes the placeholder.
            return InstallerBL.Properties.Resources.RemovingPackage.Replace(ComponentTag, PackageName);
        }

        private string GenerateDescription()
        {
            var description = InstallerBL.Properties.Resources.RemovingPackageDetails.Replace(ComponentTag, PackageName);

            var useCaseList = BuildUseCaseListString();

            // Example: use cases named A and B give "- A" and "- B", each followed by a newline,
            // placed where [UseCases] stands; with no use cases the placeholder is replaced by an
            // empty string.
            return description.Replace(UseCasesTag, useCaseList);
        }

        private string BuildUseCaseListString()
        {
            StringBuilder stringBuilder = new StringBuilder();

            var useCases = UseCases;

            if (null != UseCases)
            {
                foreach (var useCase in useCases)
                {
                    // AppendLine ends each entry with Environment.NewLine, so the list text also
                    // ends with a line break.
                    stringBuilder.AppendLine("- " + useCase.DisplayName);
                }
            }

            return stringBuilder.ToString();
        }

        private List<UseCase> CreateUseCaseList(List<UseCase> value)
        {
            var values = value;

            var useCaseList = new List<UseCase>();

            // Keeps the first occurrence of each UniqueId in input order; for example ids X, Y, X
            // become X, Y.
            foreach (var useCase in values)
            {
                if (false == IsUseCaseInUseCaseList(useCaseList, useCase))
                {
                    useCaseList.Add(useCase);
                }
            }

            return useCaseList;
        }

        /// <summary>
        /// Linear search comparing UniqueId with ==; each check scans the list built so far, and a
        /// null use case or null list gives false.
        /// </summary>
        private bool IsUseCaseInUseCaseList(List<UseCase> useCaseList, UseCase useCase)
        {
            var result = false;

            if ((null != useCase) && (null != useCaseList))
            {
                foreach (var usecase in useCaseList)
                {
                    if (usecase.UniqueId == useCase.UniqueId)
                    {
                        result = true;
                        break;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// executes the when remove all clicked button command.
        /// </summary>
        private void OnButtonRemoveAllClicked()
        {
            // Closes only the first MsiPackageRemoveDialogView found among the dialog service's
            // views and raises Remove once; if none is open, nothing is closed and no event is
            // raised.
            var dialogService = CommonNetLib.MvvmFramework.Services.ServiceLocator.Resolve<IDialogService>();

            foreach (var dialogView in dialogService.Views)
            {
                if (dialogView is MsiPackageRemoveDialogView view)
                {
                    // The close runs through SafeExecutionSync before Remove is raised; if no
                    // bootstrapper manager was given, the close is skipped but Remove still fires.
                    _bootstrapperManager?.SafeExecutionSync(view.Close);

                    OnRemove();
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
                if (dialogView is MsiPackageRemoveDialogView view)
                {
                    // Same sequence as the remove path, but it ends by raising Cancel.
                    _bootstrapperManager?.SafeExecutionSync(view.Close);

                    OnCancel();
                    break;
                }
            }
        }

        /// <summary>
        /// Raises the <see cref="Remove"/> event.
        /// </summary>
        protected virtual void OnRemove()
        {
            Remove?.Invoke(this, EventArgs.Empty);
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
