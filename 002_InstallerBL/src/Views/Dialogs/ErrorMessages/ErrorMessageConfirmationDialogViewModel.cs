/*
 * Drives the error confirmation dialog. Initialize turns an ErrorMessage, or explicit options and
 * texts, into a title, a body text, an icon name and one CommandOptionViewModel per offered
 * option. Each button action funnels into CloseDialog, which records the chosen option on the view
 * model and on the message. It then raises RequestDialogClose for the window to close, so the
 * answer is on the message before the close request goes out.
 */
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.HighLevelErrors;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.Message;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Interfaces;
using InstallerBL.Application.Definitions;
using InstallerBL.Application.Metadata.Catalogs.BaseClasses;
using InstallerBL.Properties;
using System;
using System.Collections.Generic;

namespace InstallerBL.Views.Dialogs.ErrorMessages
{
    public class ErrorMessageConfirmationDialogViewModel : BaseViewModel
    {
        public event EventHandler RequestDialogClose;

        /// <summary>
        /// Created lazily by the CommandOptions getter, so it is never null when read through the
        /// property.
        /// </summary>
        private List<CommandOptionViewModel> _commandOptions;
        private EOptions UserSelectedOption { get; set; }

        private string _title = string.Empty;
        private string _iconName = string.Empty;
        private string _bodyText = string.Empty;
        private bool _modal;

        public ErrorMessage Message { get; set; }
        public EOptions Options { get; set; }

        public string Title
        {
            get => _title;
            set
            {
                _title = value;
                OnPropertyChanged(nameof(Title));
            }
        }

        public string IconName
        {
            get => _iconName;
            set
            {
                _iconName = value;
                OnPropertyChanged(nameof(IconName));
            }
        }

        public string BodyText
        {
            get => _bodyText;
            set
            {
                _bodyText = value;
                OnPropertyChanged(nameof(BodyText));
            }
        }

        public List<CommandOptionViewModel> CommandOptions
        {
            get => _commandOptions ?? (_commandOptions = new List<CommandOptionViewModel>());
            set
            {
                _commandOptions = value;
                OnPropertyChanged(nameof(CommandOptions));
            }
        }

        public bool Modal
        {
            get => _modal;
            set
            {
                _modal = value;
                OnPropertyChanged(nameof(Modal));
            }
        }

        /// <summary>
        /// Uses no error-manager events and starts with OK and Cancel buttons.
        /// </summary>
        public ErrorMessageConfirmationDialogViewModel() : base(null)
        {
            EOptions options = EOptions.OK | EOptions.Cancel;

            SetOptions(options);
        }

        public ErrorMessageConfirmationDialogViewModel(IErrorManagerEvents errorManagerEvents) : base(errorManagerEvents)
        {
        }

        /// <summary>
        /// A null message leaves every property unchanged. Otherwise the title and body come from
        /// the message's own string builders, and the buttons come from its PossibleOptions.
        /// </summary>
        public void Initialize(ErrorMessage message)
        {
            if (message != null)
            {
                Message = message;
                string title = FindTitle(message);
                string bodyText = FindBodyText(message);

                Initialize(message.PossibleOptions, title, bodyText, message.ErrorLevel);
            }
        }

        /// <summary>
        /// None is widened to OK so the dialog gets at least an OK button. SetOptions appends to
        /// CommandOptions without clearing it, so a second call, or a call after the parameterless
        /// constructor, adds another set of buttons.
        /// </summary>
        public void Initialize(EOptions options, string title, string bodyText, EErrorLevel errorLevel)
        {
            if (options == EOptions.None)
            {
                // Safety net against misusage
                options = EOptions.OK;
            }

            SetOptions(options);

            Title    = title;
            BodyText = bodyText;

            SetErrorLevel(errorLevel);
        }

        /// <summary>
        /// Adds a button only when option is among the flags set in options; Enum.HasFlag checks
        /// that all bits of option are present.
        /// </summary>
        private void InitializeOption(EOptions options, EOptions option, string text, Action action)
        {
            if (options == EOptions.None)
            {
                // Safety net against misusage
                options = EOptions.OK;
            }

            if (options.HasFlag(option))
            {
                CommandOptions.Add(new CommandOptionViewModel(ErrorManagerEvents, text, action));
            }
        }

        /// <summary>
        /// Buttons appear in this fixed order whatever the flag order. For example, Retry | Cancel
        /// gives Retry then Cancel, and OK | No gives OK then No.
        /// </summary>
        private void SetOptions(EOptions options)
        {
            InitializeOption(options, EOptions.OK,     Resources.OK,     OnButtonOkClicked);
            InitializeOption(options, EOptions.Retry,  Resources.Retry,  OnButtonRetryClicked);
            InitializeOption(options, EOptions.Cancel, Resources.Cancel, OnButtonCancelClicked);
            InitializeOption(options, EOptions.Yes,    Resources.Yes,    OnButtonYesClicked);
            InitializeOption(options, EOptions.No,     Resources.No,     OnButtonNoClicked);
        }

        private void SetErrorLevel(EErrorLevel errorLevel)
        {
            string iconName = FindIconName(errorLevel);

            IconName = iconName;
        }

        /// <summary>
        /// Levels other than Error, Warning and Information leave the icon name empty.
        /// </summary>
        private string FindIconName(EErrorLevel errorLevel)
        {
            string iconName = string.Empty;

            switch (errorLevel)
            {
                case EErrorLevel.Error:
                    iconName = UIConstants.ErrorIconName;
                    break;

                case EErrorLevel.Warning:
                    iconName = UIConstants.WarningIconName;
                    break;

                case EErrorLevel.Information:
                    iconName = UIConstants.InformationIconName;
                    break;
            }

            return iconName;
        }

        /// <summary>
        /// Returns an empty string for a null message instead of calling into it.
        /// </summary>
        private string FindTitle(ErrorMessage message)
        {
            string title = string.Empty;

            if (message != null)
            {
                title = message.BuildTitleString();
            }

            return title;
        }

        private string FindBodyText(ErrorMessage message)
        {
            string bodyText = string.Empty;

            if (message != null)
            {
                bodyText = message.BuildBodyTextString();
            }

            return bodyText;
        }

        /// <summary>
        /// Each button handler passes its own option to CloseDialog; these are the actions bound in
        /// SetOptions.
        /// </summary>
        private void OnButtonOkClicked()
        {
            CloseDialog(EOptions.OK);
        }

        private void OnButtonRetryClicked()
        {
            CloseDialog(EOptions.Retry);
        }

        private void OnButtonCancelClicked()
        {
            CloseDialog(EOptions.Cancel);
        }

        private void OnButtonYesClicked()
        {
            CloseDialog(EOptions.Yes);
        }

        private void OnButtonNoClicked()
        {
            CloseDialog(EOptions.No);
        }

        /// <summary>
        /// The option is stored before RequestDialogClose is raised, so the message already carries
        /// the answer when the view closes the window. With no message, only the private
        /// UserSelectedOption keeps it.
        /// </summary>
        private void CloseDialog(EOptions userSelectedOption)
        {
            UserSelectedOption = userSelectedOption;
            if (Message != null)
            {
                Message.UserSelectedOption = userSelectedOption;
            }

            RequestDialogClose?.Invoke(this, new EventArgs());
        }
    }
}
