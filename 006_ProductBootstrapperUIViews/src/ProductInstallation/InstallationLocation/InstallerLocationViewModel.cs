/*
 * Holds the installation folder for the location page and decides whether pressing install may go
 * ahead. Show reads the folder stored for the product from the bootstrapper manager and runs the
 * language check. Pressing install runs that check again. If the check passes, or no check is set,
 * the folder is written back for the product and InstallationStarting is raised. Events from the
 * shared installation event source set the error text and a blocked flag, and the install
 * command's can-execute reads that flag.
 */
using System;
using System.Windows.Input;
using CommonNetLib.MvvmFramework.Commands;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Interfaces;
using InstallerBL.Application.Common.Definitions;
using InstallerBL.Application.Metadata.Catalogs.BaseClasses;
using InstallerBL.Application.Metadata.Catalogs.Product.UseCases;
using InstallerBL.Interfaces;
using ProductBootstrapperUI.Views.ProductInstallation.Events;

namespace ProductBootstrapperUI.Views.ProductInstallation.InstallationLocation
{
    /// <summary>
    /// Location page of the product installation: the installation folder and the button that
    /// starts the installation, blocked while a page of the installation reports an error.
    /// </summary>
    public class InstallerLocationViewModel : BaseViewModel
    {
        private readonly IBootstrapperManager _bootstrapperManager;
        private readonly UseCaseProduct _useCaseProduct;
        private string _locationPath;
        private string _errorMessage;
        /// <summary>
        /// True only while the last installation event asked to block and was not a reset; the
        /// install command's can-execute reads it.
        /// </summary>
        private bool _installationBlocked;

        public InstallerLocationViewModel(IErrorManagerEvents errorManagerEvents, IBootstrapperManager bootstrapperManager,
            ProductInstallationEventSource eventSource, UseCaseProduct useCaseProduct, InstallActions installAction) : base(errorManagerEvents)
        {
            _bootstrapperManager = bootstrapperManager;
            _useCaseProduct = useCaseProduct;
            // InstallAction is fixed at construction, so IsLocationEditable never changes for this
            // instance.
            InstallAction = installAction;
            eventSource.InstallationEvent += OnInstallationEvent;
        }

        public event EventHandler InstallationStarting;

        /// <summary>
        /// Asks the language packs whether one is selected; set by the product installation view
        /// model.
        /// </summary>
        public Func<bool> RequestLanguageValidation { get; set; }

        public InstallActions InstallAction { get; }

        /// <summary>
        /// The folder can be chosen only for a first installation.
        /// </summary>
        public bool IsLocationEditable => InstallAction == InstallActions.Install;

        public string LocationPath
        {
            get => _locationPath;
            set
            {
                _locationPath = value;
                OnPropertyChanged(nameof(LocationPath));
            }
        }

        public string ErrorMessage
        {
            get => _errorMessage;
            set
            {
                _errorMessage = value;
                OnPropertyChanged(nameof(ErrorMessage));
            }
        }

        /// <summary>
        /// Each read builds a new command, and its can-execute lambda reads _installationBlocked
        /// when it is queried instead of capturing the value, so a block set later by an event
        /// still applies.
        /// </summary>
        public ICommand InstallCommand => new DelegateCommand(OnInstall, () => !_installationBlocked);

        public void Show()
        {
            LocationPath = _bootstrapperManager.ReadLocationPath(_useCaseProduct.UniqueId);
            // The answer is ignored here; only the effects of making the call matter on display.
            RequestLanguageValidation?.Invoke();
        }

        private void OnInstallationEvent(object sender, ProductInstallationEventArgs e)
        {
            // A reset always unblocks and clears the message, whatever BlockInstallation says; for
            // example, Reset true with BlockInstallation true gives not blocked and an empty
            // message.
            _installationBlocked = !e.Reset && e.BlockInstallation;
            ErrorMessage = e.Reset ? string.Empty : e.ErrorMessage;
        }

        private void OnInstall()
        {
            // With no check set, the null-conditional gives null and ?? true lets the installation
            // go ahead; a false answer stops it before the folder is stored.
            if (RequestLanguageValidation?.Invoke() ?? true)
            {
                // The folder is stored before the event is raised, so anything the event starts
                // finds it already set.
                _bootstrapperManager.SetLocationPath(_useCaseProduct.UniqueId, LocationPath);
                InstallationStarting?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
