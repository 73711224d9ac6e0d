/*
 * Holds one button of the error dialog: a caption that raises change notification when set, and
 * the action to run when the button's command executes. Both the caption and the action are fixed
 * at construction.
 */
using CommonNetLib.MvvmFramework.Commands;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Interfaces;
using InstallerBL.Application.Metadata.Catalogs.BaseClasses;
using System;
using System.Windows.Input;

namespace InstallerBL.Views.Dialogs.ErrorMessages
{
    public class CommandOptionViewModel : BaseViewModel
    {
        private string _text;

        private Action Action { get; }

        public string Text
        {
            get => _text;
            private set
            {
                _text = value;
                OnPropertyChanged(nameof(Text));
            }
        }

        /// <summary>
        /// Each read builds a new DelegateCommand around Action whose can-execute delegate always
        /// returns true.
        /// </summary>
        public ICommand Command
        {
            get
            {
                return new DelegateCommand(
                    Action,
                    () => true);
            }
        }

        public CommandOptionViewModel(IErrorManagerEvents errorManagerEvents, string text, Action action) : base(errorManagerEvents)
        {
            Text   = text;
            Action = action;
        }
    }
}
