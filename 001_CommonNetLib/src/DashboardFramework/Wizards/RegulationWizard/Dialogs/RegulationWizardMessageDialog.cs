using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using CommonNetLib.ManagedProxy.Axis;
using CommonNetLib.DashboardFramework.BaseClasses.UiElement;
using CommonNetLib.DialogViews.BaseClasses.Dialog;
using CommonNetLib.MvvmFramework.Models;
using CommonNetLib.Themes;
using CommonNetLib.Controls.MessageBoxCtrl;
using CommonNetLib.DashboardFramework.Wizards.BaseClasses;
using CommonNetLib.DashboardFramework.Wizards.BaseClasses.Pages;
using CommonNetLib.DialogViews.BaseClasses.Wizard;

namespace CommonNetLib.DashboardFramework.Wizards.RegulationWizard.Dialogs
{
    /// <summary>
    /// MessageBox class.
    /// </summary>
    public static class RegulationWizardMessageDialog
    {
        /// <summary>
        /// Shows the MessageBox.
        /// </summary>
        /// <param name="wizardDialogViewModel">The N-Measurement wizard dialog view model.</param>
        public static void Show(RegulationWizardViewModel wizardDialogViewModel)
        {
            // Shows the generic page-validation text (a reason and a solution built from
            // resources) rather than a caller message, as an error with an OK button only.
            MessageBox.Show(GetValidationErrorMessageBoxText(), GetCaption(wizardDialogViewModel), MessageBoxButton.OK, MessageBoxImage.Error);
        }

        /// <summary>
        /// Shows the MessageBox with a specific error message.
        /// </summary>
        /// <param name="wizardDialogViewModel">The N-Measurement wizard dialog view model.</param>
        /// <param name="errorMsg">Error message.</param>
        public static void Show(RegulationWizardViewModel wizardDialogViewModel, string errorMsg)
        {
            // An empty or null errorMsg falls back to the page-validation reason, so the box never
            // shows an empty first paragraph.
            MessageBox.Show(GetMessageBoxText(errorMsg), GetCaption(wizardDialogViewModel), MessageBoxButton.OK, MessageBoxImage.Error);
        }
        /// <summary>
        /// Shows the MessageBox 
        /// </summary>
        /// <param name="wizardDialogViewModel">The N-Measurement wizard dialog view model.</param>
        /// <param name="errorMsg">Error message.</param>
        /// <param name="reasonMsg">Reason.</param>
        /// <param name="errorSolution">The solution.</param>
        public static void Show(RegulationWizardViewModel wizardDialogViewModel, string errorMsg, string reasonMsg,
            string errorSolution)
        {
            // Lays the text out as error, reason and solution, each followed by a blank line.
            MessageBox.Show(GetMessageBoxText(errorMsg, reasonMsg, errorSolution, true), GetCaption(wizardDialogViewModel), MessageBoxButton.OK, MessageBoxImage.Error);
        }

        /// <summary>
        /// Shows the Warning.
        /// </summary>
        /// <param name="wizardDialogViewModel">The N-Measurement wizard dialog view model.</param>
        /// <param name="warningMsg">The warning message.</param>
        /// <param name="reasonMsg">The reason.</param>
        /// <param name="warningSolution">The solution.</param>
        public static void ShowWarning(RegulationWizardViewModel wizardDialogViewModel, string warningMsg, string reasonMsg, string warningSolution)
        {
            // Same layout as the error overload, but with a warning icon, and the user can only
            // acknowledge it.
            MessageBox.Show(GetMessageBoxText(warningMsg, reasonMsg, warningSolution, true), GetCaption(wizardDialogViewModel), MessageBoxButton.OK, MessageBoxImage.Warning);
        }

        /// <summary>
        /// Shows the Common Warning System Will Move.
        /// </summary>
        /// <param name="controllerLabel">Label of the controller.</param>
        public static MessageBoxResult ShowCommonWarningSystemWillMove(string controllerLabel)
        {
            // Every call loads Generic.xaml into a fresh dictionary, so the strings follow the
            // current resources but each call pays the load cost. A missing key yields null, and
            // the cast then passes null into the text.
            ResourceDictionary dict = new ResourceDictionary { Source = new Uri("/CommonNetLib;component/Themes/Generic.xaml", UriKind.RelativeOrAbsolute) };
            string warningMsg = (string)dict[ResourceKeys.MsgTuningSystemWillMoveWarning];
            string reasonMsg = (string)dict[ResourceKeys.MsgTuningSystemWillMoveCommonSuggestion];
            string warningSolution = (string)dict[ResourceKeys.MsgTuningSystemWillMoveQuestion];
            string caption = GetCaption(controllerLabel);

            // Unlike the other move prompts, this one defaults to Yes and uses DefaultDesktopOnly.
            // That option shows the box on the active desktop with no owner window, so it can
            // surface even when the wizard window is not in front.
            return MessageBox.Show(GetMessageBoxText(warningMsg, reasonMsg, warningSolution, false), caption, MessageBoxButton.YesNo, MessageBoxImage.Warning, MessageBoxResult.Yes, MessageBoxOptions.DefaultDesktopOnly);
        }
        
        /// <summary>
        /// Shows the Warning System Will Move.
        /// </summary>
        /// <param name="controllerLabel">Label of the controller.</param>
        public static MessageBoxResult ShowWarningSystemWillMove(string controllerLabel)
        {
            ResourceDictionary dict = new ResourceDictionary { Source = new Uri("/CommonNetLib;component/Themes/Generic.xaml", UriKind.RelativeOrAbsolute) };
            string warningMsg = (string)dict[ResourceKeys.MsgTuningSystemWillMoveWarning];
            // Uses the plain move suggestion. The common variant above differs only in its
            // suggestion key and in its default and options.
            string reasonMsg = (string)dict[ResourceKeys.MsgTuningSystemWillMoveSuggestion];
            string warningSolution = (string)dict[ResourceKeys.MsgTuningSystemWillMoveQuestion];
            string caption = GetCaption(controllerLabel);

            // No default button is passed, so for YesNo the box falls back to its own default
            // rather than Yes.
            return MessageBox.Show(GetMessageBoxText(warningMsg, reasonMsg, warningSolution, false), caption, MessageBoxButton.YesNo, MessageBoxImage.Warning);
        }

        /// <summary>
        /// Shows the Warning System Will Move Fast.
        /// </summary>
        /// <param name="controllerLabel">Label of the controller.</param>
        /// <param name="controllerSpeed">Speed of the controller.</param>
        public static MessageBoxResult ShowWarningSystemWillMoveFast(string controllerLabel, string controllerSpeed)
        {
            ResourceDictionary dict = new ResourceDictionary { Source = new Uri("/CommonNetLib;component/Themes/Generic.xaml", UriKind.RelativeOrAbsolute) };
            string warningMsg = (string)dict[ResourceKeys.MsgTuningSystemWillMoveWarning];
            // The speed text fills placeholder {0} of the suggestion resource. If the resource has
            // no {0}, the speed is simply dropped. A higher placeholder index would throw
            // FormatException.
            string reasonMsg = string.Format((string)dict[ResourceKeys.MsgTuningSystemWillMoveFastSuggestion], controllerSpeed);
            string warningSolution = (string)dict[ResourceKeys.MsgTuningSystemWillMoveQuestion];
            string caption = GetCaption(controllerLabel);

            return MessageBox.Show(GetMessageBoxText(warningMsg, reasonMsg, warningSolution, false), caption, MessageBoxButton.YesNo, MessageBoxImage.Warning);
        }

        /// <summary>
        /// Shows the Warning Position Limit Active.
        /// </summary>
        /// <param name="controllerLabel">Label of the controller.</param>
        public static MessageBoxResult ShowWarningPositionLimitActive(string controllerLabel)
        {
            ResourceDictionary dict = new ResourceDictionary { Source = new Uri("/CommonNetLib;component/Themes/Generic.xaml", UriKind.RelativeOrAbsolute) };
            string warningMsg = (string)dict[ResourceKeys.MsgTuningPositionLimitActiveWarning];
            string reasonMsg = (string)dict[ResourceKeys.MsgTuningPositionLimitActiveSuggestion];
            string warningSolution = (string)dict[ResourceKeys.MsgTuningPositionLimitActiveQuestion];
            string caption = GetCaption(controllerLabel);

            // Defaults to No, so pressing Enter does not confirm motion while a position limit is
            // active.
            return MessageBox.Show(GetMessageBoxText(warningMsg, reasonMsg, warningSolution, false), caption, MessageBoxButton.YesNo, MessageBoxImage.Warning, MessageBoxResult.No);
        }

        /// <summary>
        /// Shows the Warning Limit Switch Active.
        /// </summary>
        /// <param name="controllerLabel">Label of the controller.</param>
        public static MessageBoxResult ShowWarningLimitSwitchActive(string controllerLabel)
        {
            ResourceDictionary dict = new ResourceDictionary { Source = new Uri("/CommonNetLib;component/Themes/Generic.xaml", UriKind.RelativeOrAbsolute) };
            string warningMsg = (string)dict[ResourceKeys.MsgTuningLimitSwitchActiveWarning];
            string reasonMsg = (string)dict[ResourceKeys.MsgTuningLimitSwitchActiveSuggestion];
            string warningSolution = (string)dict[ResourceKeys.MsgTuningLimitSwitchActiveQuestion];
            string caption = GetCaption(controllerLabel);

            // Defaults to No, for the same reason as the position-limit prompt, while a limit
            // switch is active.
            return MessageBox.Show(GetMessageBoxText(warningMsg, reasonMsg, warningSolution, false), caption, MessageBoxButton.YesNo, MessageBoxImage.Warning, MessageBoxResult.No);
        }

        /// <summary>
        /// Shows the warning system will move.
        /// </summary>
        /// <param name="pageViewModel">pageViewModel</param>
        public static MessageBoxResult ShowWarningSystemWillMove(UiElementViewModel pageViewModel)
        {
            // Stays None when no wizard page is found above pageViewModel. Callers must treat None
            // as "not confirmed", because no box was shown.
            MessageBoxResult result = MessageBoxResult.None;
            // Walks up the Parent chain. A null pageViewModel throws in the search, because it
            // reads viewModel.Parent.
            WizardPageViewModel wpViewModel = SearchWizardPageViewModel(pageViewModel);
            if( wpViewModel != null ) 
            {
                result = ShowWarningSystemWillMove(GetCaption(wpViewModel));
            }
            return result;
        }

        
        /// <summary>
        /// Shows the warning position limit active.
        /// </summary>
        /// <param name="pageViewModel">pageViewModel</param>
        public static MessageBoxResult ShowWarningPositionLimitActive(UiElementViewModel pageViewModel)
        {
            MessageBoxResult result = MessageBoxResult.None;
            WizardPageViewModel wpViewModel = SearchWizardPageViewModel(pageViewModel);
            if (wpViewModel != null)
            {
                result = ShowWarningPositionLimitActive(GetCaption(wpViewModel));
            }
            return result;
        }

        /// <summary>
        /// Shows the warning limit switch active.
        /// </summary>
        /// <param name="pageViewModel">pageViewModel</param>
        public static MessageBoxResult ShowWarningLimitSwitchActive(UiElementViewModel pageViewModel)
        {
            MessageBoxResult result = MessageBoxResult.None;
            WizardPageViewModel wpViewModel = SearchWizardPageViewModel(pageViewModel);
            if (wpViewModel != null) 
            {
                result = ShowWarningLimitSwitchActive(GetCaption(wpViewModel));
            }
            return result;
        }

        /// <summary>
        /// Shows the Error.
        /// </summary>
        /// <param name="wizardDialogViewModel">The N-Measurement wizard dialog view model.</param>
        /// <param name="msg">The message.</param>
        /// <param name="reasonMsg">The reason.</param>
        /// <param name="solution">The solution.</param>
        public static void ShowError(RegulationWizardViewModel wizardDialogViewModel, string msg, string reasonMsg, string solution)
        {
            MessageBox.Show(GetMessageBoxText(msg, reasonMsg, solution, true), GetCaption(wizardDialogViewModel), MessageBoxButton.OK, MessageBoxImage.Error);
        }

        /// <summary>
        /// Shows the Error with general message.
        /// </summary>
        /// <param name="caption">The caption.</param>
        public static void ShowErrorGeneralTuning(string caption)
        {
            ResourceDictionary dict = new ResourceDictionary { Source = new Uri("/CommonNetLib;component/Themes/Generic.xaml", UriKind.RelativeOrAbsolute) };
            string reasonMsg = (string)dict[ResourceKeys.ReasonTuningProcessFailed];
            string solution = (string)dict[ResourceKeys.SolutionTuningProcessFailed];
            // Only reason and solution are shown, with no headline line, because there is no
            // specific error to report.
            MessageBox.Show(GetMessageBoxText(reasonMsg, solution), caption, MessageBoxButton.OK, MessageBoxImage.Error);
        }

        /// <summary>
        /// Shows the Error with general message.
        /// </summary>
        /// <param name="caption">The caption.</param>
        public static void ShowErrorGeneralTuning(IntPtr owner, string caption, string reason, string solution)
        {
            // Empty reason and solution are replaced by the generic tuning-failed texts, each
            // checked on its own. DaltelixMessageBox takes the owner handle so the box can be tied to
            // the dialog's parent window.
            ResourceDictionary dict = new ResourceDictionary { Source = new Uri("/CommonNetLib;component/Themes/Generic.xaml", UriKind.RelativeOrAbsolute) };
            // Both branches end in the same call. The branch only changes which fallbacks apply
            // before that call.
            if (string.IsNullOrEmpty(reason))
            {
                reason = (string)dict[ResourceKeys.ReasonTuningProcessFailed];
                if (string.IsNullOrEmpty(solution))
                {
                    solution = (string)dict[ResourceKeys.SolutionTuningProcessFailed];
                }
                DaltelixMessageBox.Show(owner, GetMessageBoxText(reason, solution), caption, MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            if (string.IsNullOrEmpty(solution))
            {
                solution = (string)dict[ResourceKeys.SolutionTuningProcessFailed];
            }
            DaltelixMessageBox.Show(owner, GetMessageBoxText(reason, solution), caption, MessageBoxButton.OK, MessageBoxImage.Error);
        }

        /// <summary>
        /// Shows the Error with general message.
        /// </summary>
        /// <param name="pageViewModel">pageViewModel</param>
        public static void ShowErrorGeneralTuning(UiElementViewModel pageViewModel)
        {
            WizardPageViewModel wpViewModel = SearchWizardPageViewModel(pageViewModel);
            if (wpViewModel != null)
            {
                ShowErrorGeneralTuning(GetCaption(wpViewModel));
            }
        }

        /// <summary>
        /// Shows the Error general tuning.
        /// </summary>
        /// <param name="userControl">User control</param>
        /// <param name="viewModel">View model</param>
        public static void ShowErrorGeneralTuning(UserControl userControl, UiElementViewModel viewModel)
        {
            // Tries the view model as a wizard page (itself or an ancestor), then as a whole
            // wizard, then as a wizard dialog. The first match supplies both the axis and the
            // caption.
            AxisProxy axis = null;
            WizardPageViewModel wpViewModel = SearchWizardPageViewModel(viewModel);
            WizardViewModel wzViewModel = viewModel as WizardViewModel;
            WizardDialogViewModel wzwDialog = viewModel as WizardDialogViewModel;
            // If nothing matches, the caption stays empty and the axis stays null. The box still
            // shows, with the generic reason and solution.
            string caption = string.Empty;

            if (wpViewModel != null)
            {
                axis = wpViewModel.Axis;
                caption = GetCaption(wpViewModel);
            }
            else if (wzViewModel != null)
            {
                axis = wzViewModel.Axis;
                caption = GetCaption(wzViewModel);
            }
            else if (wzwDialog != null)
            {
                axis = wzwDialog.Axis;
                caption = GetCaption(wzwDialog);
            }

            // Reaches the box only when the visual root of userControl is a DialogView. Any other
            // root, such as a control not yet in a dialog, shows nothing.
            DialogView dialogView = GetTopParent(userControl) as DialogView;
            if (dialogView != null)
            {
                // Description and solution each query the tuning error separately, so
                // GetTuningError runs twice. Empty results fall back to the generic texts in the
                // overload called here.
                ShowErrorGeneralTuning(dialogView.ParentWindowHandle, caption, GetErrorDescription(axis), GetErrorSolution(axis));
            }
        }

        /// <summary>
        /// Gets the error description of the regulation tuning
        /// </summary>
        /// <param name="axis">The axis.</param>
        /// <returns>The error description.</returns>
        private static string GetErrorDescription(AxisProxy axis)
        {
            string errorDescription = string.Empty;
            // Returns empty when there is no axis or manager, when the query fails, or when the
            // error code is 0. In all those cases the caller falls back to the generic reason.
            if (axis != null &&
                axis.RegulationTuningManager != null)
            {
                int error = 0;
                string errorDescrip = string.Empty;
                string errorSolution = string.Empty;
                // 1. Query error
                if (axis.RegulationTuningManager.GetTuningError(ref error, ref errorDescrip, ref errorSolution)) // reading error
                {
                    // An error code of 0 means no error. Any text returned alongside it is
                    // ignored.
                    if (error != 0) //we get an error
                    {
                        errorDescription = errorDescrip; // errorDescription
                    }
                }
            }
            return errorDescription;
        }

        /// <summary>
        /// Gets the error solution of the regulation tuning
        /// </summary>
        /// <param name="axis">The axis.</param>
        /// <returns>The error solution.</returns>
        private static string GetErrorSolution(AxisProxy axis)
        {
            string errorSolution = string.Empty;
            // Mirrors GetErrorDescription, but keeps the solution text. It returns empty in the
            // same cases.
            if (axis != null &&
                axis.RegulationTuningManager != null)
            {
                int error = 0;
                string errorDescrip = string.Empty;
                string errorSol = string.Empty;
                // 1. Query error
                if (axis.RegulationTuningManager.GetTuningError(ref error, ref errorDescrip, ref errorSol)) // reading error
                {
                    if (error != 0) //we get an error
                    {
                        errorSolution = errorSol; // errorSolution
                    }
                }
            }
            return errorSolution;
        }
        
        /// <summary>
        /// Shows the error with 'no connection' message.
        /// </summary>
        /// <param name="caption">The caption.</param>
        public static void ShowErrorNoConnection(string caption)
        {
            ResourceDictionary dict = new ResourceDictionary { Source = new Uri("/CommonNetLib;component/Themes/Generic.xaml", UriKind.RelativeOrAbsolute) };
            string reasonMsg = (string)dict[ResourceKeys.ReasonNoCommunication];
            string solution = (string)dict[ResourceKeys.SolutionEnsureNodeOnline];
            MessageBox.Show(GetMessageBoxText(reasonMsg, solution), caption, MessageBoxButton.OK, MessageBoxImage.Error);
        }

        /// <summary>
        /// Shows the Error with version mismatch message.
        /// </summary>
        /// <param name="caption">The caption.</param>
        public static void ShowErrorControllerVersionMismatch(string caption)
        {
            // The shift is a newline plus three spaces, so the parts placed after {1} in the
            // solution resource appear indented on their own line.
            string shift = Environment.NewLine + "   ";
            ResourceDictionary dict = new ResourceDictionary { Source = new Uri("/CommonNetLib;component/Themes/Generic.xaml", UriKind.RelativeOrAbsolute) };
            string reasonMsg = (string)dict[ResourceKeys.ReasonControllerVersionMismatch];
            string tuningNotSupported = (string)dict[ResourceKeys.LabelRegulationTuning];
            // The solution resource gets the placeholders {0} newline, {1} indented newline and
            // {2} the tuning label.
            string solution = string.Format((string)dict[ResourceKeys.SolutionTuningFailedVersionMismatch], Environment.NewLine, shift, tuningNotSupported);
            MessageBox.Show(GetMessageBoxText(reasonMsg, solution), caption, MessageBoxButton.OK, MessageBoxImage.Error);
        }

        /// <summary>
        /// Show warning about torque constant not configured.
        /// </summary>
        /// <param name="wizardDialogViewModel">ViewModel</param>
        /// <returns>Message box result = no</returns>
        public static MessageBoxResult ShowErrorTorqueConstantUnconfigured(RegulationWizardViewModel wizardDialogViewModel)
        {
            ResourceDictionary dict = new ResourceDictionary { Source = new Uri("/CommonNetLib;component/Themes/Generic.xaml", UriKind.RelativeOrAbsolute) };
            string reasonMsg = (string)dict[ResourceKeys.ReasonTorqueConstantNotDefinedCorrectly];
            string solution = (string)dict[ResourceKeys.MsgOpenStartupToConfigureTorqueConstant];
            MessageBox.Show(GetMessageBoxText(reasonMsg, solution), GetCaption(wizardDialogViewModel), MessageBoxButton.OK, MessageBoxImage.Error);
            // Always returns No, whatever the user clicks, so callers treat an unconfigured torque
            // constant as a refusal to continue.
            return MessageBoxResult.No;
        }
        
        /// <summary>
        /// Shows the Error with 'no connection' message.
        /// </summary>
        /// <param name="wizardDialogViewModel">ViewModel</param>
        public static void ShowErrorNoConnection(RegulationWizardViewModel wizardDialogViewModel)
        {
            if (wizardDialogViewModel != null)
            {
                ShowErrorNoConnection(GetCaption(wizardDialogViewModel));
            }
        }

        /// <summary>
        /// Shows the Error with version mismatch message.
        /// </summary>
        /// <param name="wizardDialogViewModel">ViewModel</param>
        public static void ShowErrorControllerVersionMismatch(RegulationWizardViewModel wizardDialogViewModel)
        {
            if (wizardDialogViewModel != null)
            {
                ShowErrorControllerVersionMismatch(GetCaption(wizardDialogViewModel));
            }
        }

        /// <summary>
        /// Gets the top parent.
        /// </summary>
        /// <param name="current">The current.</param>
        /// <returns>The top parent.</returns>
        private static DependencyObject GetTopParent(DependencyObject current)
        {
            // Climbs the visual tree to its root. A control not yet in a visual tree returns
            // itself.
            while (VisualTreeHelper.GetParent(current) != null)
            {
                current = VisualTreeHelper.GetParent(current);
            }
            return current;
        }

        /// <summary>
        /// Gets the caption for message box.
        /// </summary>
        /// <param name="controllerLabel">Least caption from the MessageBox.</param>
        /// <returns>Caption</returns>
        private static string GetCaption(string controllerLabel)
        {
            ResourceDictionary dict = new ResourceDictionary { Source = new Uri("/CommonNetLib;component/Themes/Generic.xaml", UriKind.RelativeOrAbsolute) };
            string regulationTuning = (string)dict[ResourceKeys.LabelRegulationTuning];
            // Produces "<tuning label> - <controller label>", for example "Tuning - Axis1" when
            // the label resource is "Tuning".
            return string.Format("{0} - {1}", regulationTuning, controllerLabel);
        }

        /// <summary>
        /// Gets the caption for message box.
        /// </summary>
        /// <param name="wizardPageViewModel">Page view model.</param>
        /// <returns>Caption</returns>
        private static string GetCaption(WizardPageViewModel wizardPageViewModel)
        {
            string caption = string.Empty;
            if (wizardPageViewModel != null)
            {
                // Needs Axis and Axis.Controller to be set. Either being null throws here. Only a
                // null view model gives an empty caption.
                caption = GetCaption(wizardPageViewModel.Axis.Controller.Label);
            }
            return caption;
        }

        /// <summary>
        /// Gets the caption for message box.
        /// </summary>
        /// <param name="wizardDialogViewModel">The N-Measurement wizard dialog view model.</param>
        /// <returns>Caption</returns>
        private static string GetCaption(WizardViewModel wizardDialogViewModel)
        {
            string caption = string.Empty;
            if (wizardDialogViewModel != null)
            {
                caption = GetCaption(wizardDialogViewModel.Axis.Controller.Label);
            }
            return caption;
        }

        /// <summary>
        /// Gets the caption for message box.
        /// </summary>
        /// <param name="wizardDialogViewModel">The N-Measurement wizard dialog view model.</param>
        /// <returns>Caption</returns>
        private static string GetCaption(WizardDialogViewModel wizardDialogViewModel)
        {
            string caption = string.Empty;
            if (wizardDialogViewModel != null)
            {
                caption = GetCaption(wizardDialogViewModel.Axis.Controller.Label);
            }
            return caption;
        }

        /// <summary>
        /// Gets the message box text.
        /// </summary>
        /// <param name="errorMsg">Message</param>
        /// <returns>Message box text</returns>
        private static string GetMessageBoxText(string errorMsg)
        {
            ResourceDictionary dict = new ResourceDictionary { Source = new Uri("/CommonNetLib;component/Themes/Generic.xaml", UriKind.RelativeOrAbsolute) };
            string nmeasTuning = (string)dict[ResourceKeys.LabelRegulationTuning];
            string reasonMsg = string.Format((string)dict[ResourceKeys.ReasonPageValidationFailed], Environment.NewLine, nmeasTuning);
            string solution = string.Format((string)dict[ResourceKeys.SolutionPageValidationFailed], nmeasTuning);

            return GetMessageBoxText(string.IsNullOrEmpty(errorMsg) ? reasonMsg : errorMsg, solution);
        }

        /// <summary>
        /// Gets the message box text.
        /// </summary>
        /// <param name="reason">Message</param>
        /// <param name="solution">Solution.</param>
        /// <returns>Message box text</returns>
        private static string GetMessageBoxText(string reason, string solution)
        {
            // Layout: reason, a blank line, the solution, then four newlines. The trailing
            // newlines pad the bottom of the box.
            return string.Format("{0}"
                                 + "{1}"
                                 + "{1}"
                                 + "{2}"
                                 + "{1}"
                                 + "{1}"
                                 + "{1}"
                                 + "{1}", reason, Environment.NewLine, solution);
        }

        /// <summary>
        /// Gets the message box text.
        /// </summary>
        /// <param name="errorMsg">Message</param>
        /// <param name="reasonMsg">Reason</param>
        /// <param name="solutionMsg">Solution</param>
        /// <param name="useLineShift">Line shift</param>
        /// <returns>Message Box Text</returns>
        private static string GetMessageBoxText(string errorMsg, string reasonMsg, string solutionMsg, bool useLineShift = true)
        {
            string messageBoxText;
            // Both branches build the same string, so useLineShift currently has no effect on the
            // output.
            if (useLineShift)
            {
                messageBoxText =
                    string.Format("{0}" + "{1}" + "{1}" + "{2}" + "{1}" + "{1}" + "{3}" + "{1}" + "{1}", errorMsg,
                                  Environment.NewLine, reasonMsg, solutionMsg);
            }
            else
            {
                messageBoxText =
                    string.Format("{0}" + "{1}" + "{1}" + "{2}" + "{1}" + "{1}" + "{3}" + "{1}" + "{1}", errorMsg,
                                  Environment.NewLine, reasonMsg, solutionMsg);
            }
            return messageBoxText;
        }

        /// <summary>
        /// Gets the validation error message box text.
        /// </summary>
        /// <returns>Message Box Text</returns>
        private static string GetValidationErrorMessageBoxText()
        {
            ResourceDictionary dict = new ResourceDictionary { Source = new Uri("/CommonNetLib;component/Themes/Generic.xaml", UriKind.RelativeOrAbsolute) };
            string nmeasTuning = (string)dict[ResourceKeys.LabelRegulationTuning];

            string reasonMsg = string.Format((string)dict[ResourceKeys.ReasonPageValidationFailed], Environment.NewLine, nmeasTuning);
            string solution = string.Format((string)dict[ResourceKeys.SolutionPageValidationFailed], nmeasTuning);

            return GetMessageBoxText(reasonMsg, solution);
        }

        /// <summary>
        /// Search for a WizardPageViewModel in the ViewModelTree
        /// </summary>
        /// <param name="viewModel">View model</param>
        /// <returns>View model or null</returns>
        private static WizardPageViewModel SearchWizardPageViewModel(UiElementViewModel viewModel)
        {
            // Returns the view model itself if it is a page. Otherwise it recurses through Parent
            // and returns null once the root is passed without finding a page.
            WizardPageViewModel wpViewModel = null;
            WizardPageViewModel wpModel = viewModel as WizardPageViewModel;
            if (wpModel != null)
            {
                wpViewModel = wpModel;
            }
            else
            {
                if (viewModel.Parent != null)
                {
                    wpViewModel = SearchWizardPageViewModel(viewModel.Parent);
                }
            }
            return wpViewModel;
        }

    }


}
