/*
 * Downgrade notice content, whose cancel button raises CancelRequested for the owner to handle.
 */
using System;
using System.Windows.Input;
using CommonNetLib.MvvmFramework.Commands;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Interfaces;
using InstallerBL.Application.Metadata.Catalogs.BaseClasses;

namespace InstallerBL.Views.Dialogs
{
    /// <summary>
    /// Tells that a newer version is installed; the only answer is to cancel.
    /// </summary>
    public class SplashScreenDowngradeViewModel : SplashScreenContentViewModel
    {
        private string _mainText;

        public SplashScreenDowngradeViewModel(IErrorManagerEvents errorManagerEvents, BaseViewModel parent) : base(errorManagerEvents, parent)
        {
        }

        public string Name { get; set; }

        public string MainText
        {
            get => _mainText;
            set
            {
                _mainText = value;
                // Notifies bindings on every set; Name, by contrast, raises no notification.
                OnPropertyChanged(nameof(MainText));
            }
        }

        /// <summary>
        /// Each read builds a new command; a click with no subscriber does nothing.
        /// </summary>
        public ICommand CancelButtonClicked => new DelegateCommand(() => CancelRequested?.Invoke(this, EventArgs.Empty));

        public event EventHandler CancelRequested;
    }
}
