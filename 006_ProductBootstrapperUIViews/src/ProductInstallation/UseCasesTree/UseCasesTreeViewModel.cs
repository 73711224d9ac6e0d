/*
 * Holds the product and the list of use-case view models shown in the use-cases tree, together
 * with the commands the tree view binds to. In this class the install, uninstall, selection and
 * Show handlers have empty bodies, so the commands can run but change no state; Show is virtual
 * and can be overridden. Serialize passes on to the product's own Serialize when a product is set.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using CommonNetLib.MvvmFramework.Commands;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Interfaces;
using InstallerBL.Application.Metadata.Catalogs.BaseClasses;
using InstallerBL.Application.Metadata.Catalogs.Product.UseCases;
using ProductBootstrapperUI.Views.ProductInstallation.Events;
using ProductBootstrapperUI.Views.ProductInstallation.InstallationDetails;
using ProductBootstrapperUI.Views.ProductInstallation.UseCases;

namespace ProductBootstrapperUI.Views.ProductInstallation.UseCasesTree
{
    public class UseCasesTreeViewModel : BaseViewModel
    {
        private readonly UseCaseProduct _useCaseProduct;
        private List<UseCaseViewModel> _useCaseViewModels;

        public UseCasesTreeViewModel(
            IErrorManagerEvents errorManagerEvents, 
            ProductInstallationEventSource eventsSource,
            UseCaseProduct useCaseProduct,
            InstallationDetailsViewModel installationDetailsViewModel) : base(errorManagerEvents)
        {
            EventsSource = eventsSource;
            _useCaseProduct = useCaseProduct;
            InstallationDetailsViewModel = installationDetailsViewModel;
        }

        private ProductInstallationEventSource EventsSource { get; }

        public List<UseCaseViewModel> UseCaseViewModels
        {
            // Created on first read, so bindings never see null.
            get { return _useCaseViewModels ?? (_useCaseViewModels = new List<UseCaseViewModel>()); }
            set
            {
                _useCaseViewModels = value;
                OnPropertyChanged(nameof(UseCaseViewModels));
            }
        }

        public InstallationDetailsViewModel InstallationDetailsViewModel { get; }

        public ICommand FeatureSelectedCommand
        {
            // Each read builds a new command; the selected command accepts any argument.
            get { return new DelegateCommand<RoutedPropertyChangedEventArgs<object>>(OnFeatureSelectedCommand, e => true); }
        }

        public ICommand UseCaseCheckedCommand
        {
            get { return new DelegateCommand(Install); }
        }

        public ICommand UseCaseUncheckedCommand
        {
            get { return new DelegateCommand(Uninstall); }
        }

        private void Install()
        {
        }

        private void Uninstall()
        {
        }

        private void OnFeatureSelectedCommand(RoutedPropertyChangedEventArgs<object> e)
        {
        }

        public virtual void Show()
        {
        }

        public void Serialize()
        {
            // With no product, nothing is serialized.
            _useCaseProduct?.Serialize();
        }
    }
}
