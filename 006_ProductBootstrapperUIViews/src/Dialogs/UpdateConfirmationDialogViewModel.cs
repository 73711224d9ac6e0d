/*
 * View model of the update confirmation dialog, which lists the running applications that must be
 * closed and lets the user continue, close and continue, or cancel. The constructor takes the
 * reason the dialog opened and the selected release from the incoming event args. Initialize must
 * then be called to fill Processes from the active release header and to build Title, Description
 * and IsInitialStart. Each button closes the first UpdateConfirmationDialogView found in the
 * dialog service and raises one event. The two continue events carry the opposite reason and the
 * same release, so the next dialog alternates between initial start and continue.
 */
using CommonNetLib.MvvmFramework.Commands;
using CommonNetLib.MvvmFramework.Services;
using CommonNetLib.MvvmFramework.Services.Dialogs;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.Interfaces;
using InstallerBL.Application.Common.Helpers;
using InstallerBL.Application.Metadata.Catalogs.BaseClasses;
using InstallerBL.Application.Metadata.Catalogs.Product.UseCases;
using InstallerBL.Interfaces;
using InstallerBL.Properties;
using InstallerNetLib.Helpers;
using InstallerNetLib.Logging;
using ProductBootstrapperUI.Views.BaseClasses;
using ProductBootstrapperUI.Views.Common.Helpers;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Windows.Input;

// ReSharper disable LocalizableElement


namespace ProductBootstrapperUI.Views.Dialogs
{
    public class UpdateConfirmationDialogViewModel : BaseViewModel
    {
        /// <summary>
        /// Placeholders in the resource text: LineBreakTag becomes a newline, and ApplicationsTag
        /// is replaced with the list of running applications.
        /// </summary>
        private const string LineBreakTag = "<br>";
        private const string ApplicationsTag = "[Applications]";

        private readonly IBootstrapperManager _bootstrapperManager;
        private readonly UseCaseProduct _useCaseProduct;
        private List<ProcessViewModel> _processes;
        private string _title;
        private string _description;
        private bool _isInitialStart;

        /// <summary>
        /// Subscribers to the two continue events get new args whose reason is flipped by
        /// FindFollowingUpdateConfirmation.
        /// </summary>
        public event EventHandler<UpdateConfirmationEventArgs> CloseAndContinueUpdate;
        public event EventHandler<UpdateConfirmationEventArgs> ContinueUpdate;
        public event EventHandler Cancel;

        public UpdateConfirmationDialogViewModel(IErrorManagerEvents errorManagerEvents, IBootstrapperManager bootstrapperManager, UseCaseProduct useCaseProduct, UpdateConfirmationEventArgs updateConfirmationEventArgs) :
            base(errorManagerEvents)
        {
            this._bootstrapperManager = bootstrapperManager;
            this._useCaseProduct = useCaseProduct;
            // Both values are read without a null check, so a null args object throws here.
            this.DialogOpenReason = updateConfirmationEventArgs.UpdateConfirmation;
            this.SelectedRelease = updateConfirmationEventArgs.SelectedRelease;
        }

        private UpdateConfirmationEnum DialogOpenReason { get; }

        private ProductRelease SelectedRelease { get; }

        public List<ProcessViewModel> Processes
        {
            // Never returns null: on read, a null field is replaced with a new empty list.
            get => this._processes ??= new List<ProcessViewModel>();
            set
            {
                this._processes = value;
                this.OnPropertyChanged(nameof(this.Processes));
            }
        }

        public string Title
        {
            get => this._title;
            set
            {
                this._title = value;
                this.OnPropertyChanged(nameof(this.Title));
            }
        }

        public string Description
        {
            get => this._description;
            set
            {
                this._description = value;
                this.OnPropertyChanged(nameof(this.Description));
            }
        }

        public bool IsInitialStart
        {
            get => this._isInitialStart;
            set
            {
                this._isInitialStart = value;
                this.OnPropertyChanged(nameof(this.IsInitialStart));
            }
        }

        public ICommand ButtonCloseAndContinueUpdateClicked
        {
            // Each read builds a new command whose CanExecute always returns true.
            get { return new DelegateCommand(this.OnButtonCloseAndContinueUpdateClicked, () => true); }
        }

        public ICommand ButtonContinueUpdateClicked
        {
            get { return new DelegateCommand(this.OnButtonContinueUpdateClicked, () => true); }
        }

        public ICommand ButtonCancelClicked
        {
            get { return new DelegateCommand(this.OnButtonCancelClicked, () => true); }
        }

        /// <summary>
        /// OK shares the continue path, so it closes the dialog and raises ContinueUpdate.
        /// </summary>
        public ICommand ButtonOkClicked
        {
            get { return new DelegateCommand(this.OnButtonOkClicked, () => true); }
        }

        /// <summary>
        /// Order matters: the process list must be filled before GenerateDescription, which embeds
        /// the process names.
        /// </summary>
        public void Initialize()
        {
            this.UpdateProcesses();
            this.Description = this.GenerateDescription();
            this.Title = this.GenerateTitle();
            this.IsInitialStart = this.DialogOpenReason == UpdateConfirmationEnum.InitialStart;
        }

        private string GenerateTitle()
        {
            return Resources.BeforeWeGetStarted;
        }

        /// <summary>
        /// Example with processes A and B: the template "Close these:&lt;br&gt;[Applications]"
        /// becomes "Close these:", a newline, a blank line, then the bold lines "    - A" and "
        /// - B" separated by one newline.
        /// </summary>
        private string GenerateDescription()
        {
            string template;

            if (this.DialogOpenReason == UpdateConfirmationEnum.InitialStart)
            {
                template = Resources.SaveYourWorkBeforeContinuingTheFollowingApplicationHaveToBeClosed;
            }
            else
            {
                template = Resources.ApplicationWasNotClosed;
            }

            template = AddLineBreak(template);
            template = this.AddApplicationList(template);

            return template;
        }

        private string AddApplicationList(string template)
        {
            StringBuilder stringBuilder = new StringBuilder();
            // The leading newline starts the list on its own line after the text that came before
            // the tag.
            _ = stringBuilder.AppendLine();
            _ = stringBuilder.Append(this.BuildProcessListString());
            string formattedString = stringBuilder.ToString();
            // A template without the tag comes back unchanged, with no list in it.
            template = template.Replace(ApplicationsTag, formattedString);

            return template;
        }

        private static string AddLineBreak(string template)
        {
            template = template.Replace(LineBreakTag, Environment.NewLine);

            return template;
        }

        private string BuildProcessListString()
        {
            StringBuilder stringBuilder = new StringBuilder();
            List<ProcessViewModel> processes = this.Processes;     
            if (processes != null)
            {
                // Every entry except the last ends with a newline, so the description does not end
                // in an empty line; an empty list yields an empty string.
                int sum = processes.Count;
                int counter = 0;
                foreach (ProcessViewModel process in processes)
                {
                    // Each name is wrapped in TextBlockFormatter's bold markers; the dialog view
                    // passes its TextBlocks to the same formatter type.
                    string nextProcessInfo = TextBlockFormatter.BoldPrefix + "    - " + process.Name + TextBlockFormatter.BoldPostfix;
                    counter++;

                    if (sum > counter)
                    {
                        _ = stringBuilder.AppendLine(nextProcessInfo);
                    }
                    else
                    {
                        _ = stringBuilder.Append(nextProcessInfo);
                    }
                }
            }

            return stringBuilder.ToString();
        }

        private void UpdateProcesses()
        { 
            List<InstallerBL.Application.Metadata.Catalogs.Product.UseCases.Elements.DependentProcess> processList = null;
            // Without a header, processList stays null: an error is logged and the dialog gets an
            // empty process list.
            if (this._useCaseProduct.ActiveRelease.Header != null)
            {
                processList = this._useCaseProduct.ActiveRelease.Header.GetRunningProcessesList();
                WixLogger.Info($"{this.GetClassMethodInfo(MethodBase.GetCurrentMethod()?.Name)} ProcessList length = {processList.Count}");
            }
            else
            {
                WixLogger.Error($"{this.GetClassMethodInfo(MethodBase.GetCurrentMethod()?.Name)} Header == null");
            }

            List<ProcessViewModel> processViewModels = new List<ProcessViewModel>();
            if (processList != null)
            {
                foreach (InstallerBL.Application.Metadata.Catalogs.Product.UseCases.Elements.DependentProcess dependentProcess in processList)
                {
                    processViewModels.Add(new ProcessViewModel(this.ErrorManagerEvents)
                    {
                        Name = dependentProcess.Name
                    });
                }
            }
            else
            {
                WixLogger.Error($"{this.GetClassMethodInfo(MethodBase.GetCurrentMethod()?.Name)} ProcessList == null!!");
            }

            // This writes the field, not the property, so no PropertyChanged is raised for
            // Processes.
            this._processes = processViewModels;
        }

        private void OnButtonCloseAndContinueUpdateClicked()
        {
            IDialogService dialogService = ServiceLocator.Resolve<IDialogService>();

            // Only the first UpdateConfirmationDialogView among the open dialog views is closed;
            // if none is open, no event is raised.
            foreach (FrameworkElement item in dialogService.Views)
            {
                if (item is UpdateConfirmationDialogView dialog)
                {
                    // The window is closed through the bootstrapper manager's SafeExecutionSync;
                    // if the manager is null, the window stays open but the event is still raised.
                    this._bootstrapperManager?.SafeExecutionSync(dialog.Close);

                    this.OnCloseAndContinueUpdate();

                    break;
                }
            }
        }

        private void OnButtonOkClicked()
        {
            this.OnButtonContinueUpdateClicked();
        }

        private void OnButtonContinueUpdateClicked()
        {
            IDialogService dialogService = ServiceLocator.Resolve<IDialogService>();

            foreach (FrameworkElement item in dialogService.Views)
            {
                if (item is UpdateConfirmationDialogView dialog)
                {
                    // Same close-then-raise order as the close-and-continue handler.
                    this._bootstrapperManager?.SafeExecutionSync(dialog.Close);

                    this.OnContinueUpdate();
                    break;
                }
            }
        }

        private void OnButtonCancelClicked()
        {
            IDialogService dialogService = ServiceLocator.Resolve<IDialogService>();

            foreach (FrameworkElement item in dialogService.Views)
            {
                if (item is UpdateConfirmationDialogView dialog)
                {
                    // Closing comes before Cancel is raised, just as in the two continue handlers.
                    this._bootstrapperManager?.SafeExecutionSync(dialog.Close);

                    this.OnCancel();
                    break;
                }
            }
        }

        protected virtual void OnCloseAndContinueUpdate()
        {
            // The next reason is the opposite of the current one; for example, InitialStart yields
            // Continue.
            UpdateConfirmationEventArgs nextEventArgs = new UpdateConfirmationEventArgs(this.FindFollowingUpdateConfirmation(this.DialogOpenReason));
            nextEventArgs.SelectedRelease = this.SelectedRelease;
            this.CloseAndContinueUpdate?.Invoke(this, nextEventArgs);
        }

        protected virtual void OnContinueUpdate()
        {
            UpdateConfirmationEventArgs nextEventArgs = new UpdateConfirmationEventArgs(this.FindFollowingUpdateConfirmation(this.DialogOpenReason));
            nextEventArgs.SelectedRelease = this.SelectedRelease;
            this.ContinueUpdate?.Invoke(this, nextEventArgs);
        }

        /// <summary>
        /// InitialStart leads to Continue, and Continue back to InitialStart.
        /// </summary>
        private UpdateConfirmationEnum FindFollowingUpdateConfirmation(UpdateConfirmationEnum actualUpdateConfirmationEnum)
        {
            UpdateConfirmationEnum updateConfirmationEnum;

            // Every value other than InitialStart, not only Continue, maps back to InitialStart.
            if (actualUpdateConfirmationEnum == UpdateConfirmationEnum.InitialStart)
            {
                updateConfirmationEnum = UpdateConfirmationEnum.Continue;
            }
            else
            {
                updateConfirmationEnum = UpdateConfirmationEnum.InitialStart;
            }

            return updateConfirmationEnum;
        }

        protected virtual void OnCancel()
        {
            // Cancel carries no reason and no release, unlike the two continue events.
            this.Cancel?.Invoke(this, EventArgs.Empty);
        }

        private string GetClassMethodInfo(string methodName)
        {
            return ReflectHelper.GetClassMethodInfo(this.GetType(), methodName);
        }
    }
}
