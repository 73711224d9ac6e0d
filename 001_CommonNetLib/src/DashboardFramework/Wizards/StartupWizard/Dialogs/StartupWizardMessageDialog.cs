/*
 * Builds and shows WPF message boxes for the startup wizard, whose caption is the startup label
 * and the controller label joined by " - ". Each helper loads the Generic.xaml resource dictionary
 * again to look up localized reason and solution texts, formats them, and shows an OK box with an
 * error or warning icon. The overloads that take a view model show nothing for a null model, while
 * a null model passed to the Show overloads gives an empty caption.
 */
namespace CommonNetLib.DashboardFramework.Wizards.StartupWizard.Dialogs
{
    using System;
    using System.Windows;

    using CommonNetLib.DashboardFramework.Wizards.StartupWizard.Pages;
    using CommonNetLib.Themes;

    public static class StartupWizardMessageDialog
    {
        public static void Show(StartupWizardViewModel wizardDialogViewModel)
        {
            // Shows the page validation failure text built only from resources.
            MessageBox.Show(GetValidationErrorMessageBoxText(), GetCaption(wizardDialogViewModel), MessageBoxButton.OK, MessageBoxImage.Error);
        }

        public static void Show(StartupWizardViewModel wizardDialogViewModel, string errorMsg)
        {
            // An empty or null errorMsg falls back to the page validation reason.
            MessageBox.Show(GetMessageBoxText(errorMsg), GetCaption(wizardDialogViewModel), MessageBoxButton.OK, MessageBoxImage.Error);
        }

        public static void Show(StartupWizardViewModel wizardDialogViewModel, string errorMsg, string reasonMsg, string errorSolution)
        {
            MessageBox.Show(GetMessageBoxText(errorMsg, reasonMsg, errorSolution), GetCaption(wizardDialogViewModel), MessageBoxButton.OK, MessageBoxImage.Error);
        }

        public static void ShowWarning(StartupWizardViewModel wizardDialogViewModel, string warningMsg, string reasonMsg, string warningSolution)
        {
            MessageBox.Show(GetMessageBoxText(warningMsg, reasonMsg, warningSolution), GetCaption(wizardDialogViewModel), MessageBoxButton.OK, MessageBoxImage.Warning);
        }

        public static void ShowErrorNoConnection(string caption)
        {
            var rd = new ResourceDictionary();
            rd.Source = new Uri("/CommonNetLib;component/Themes/Generic.xaml", UriKind.RelativeOrAbsolute);

            var reasonMsg = (string)rd[ResourceKeys.ReasonNoCommunication];
            var solution = (string)rd[ResourceKeys.SolutionEnsureNodeOnline];

            // The caption is passed in directly, so this overload also works without a view model.
            MessageBox.Show(GetMessageBoxText(reasonMsg, solution), caption, MessageBoxButton.OK, MessageBoxImage.Error);
        }

        public static void ShowErrorNoConnection(StartupWizardViewModel wizardDialogViewModel)
        {
            if (wizardDialogViewModel != null)
            {
                ShowErrorNoConnection(GetCaption(wizardDialogViewModel));
            }
        }

        public static void ShowErrorControllerVersionMismatch(string caption)
        {
            var rd = new ResourceDictionary();
            rd.Source = new Uri("/CommonNetLib;component/Themes/Generic.xaml", UriKind.RelativeOrAbsolute);

            const string twoSpaces = "   ";
            // The second line break is followed by an indent, so later lines of the solution text
            // line up under the first.
            var newLine = Environment.NewLine + twoSpaces;
            var reasonMsg = (string)rd[ResourceKeys.ReasonControllerVersionMismatch];
            var labelStartup = (string)rd[ResourceKeys.LabelStartup];
            // The localized template gets a plain line break as {0}, an indented line break as {1}
            // and the startup label as {2}.
            var solution = string.Format((string)rd[ResourceKeys.SolutionTuningFailedVersionMismatch], Environment.NewLine, newLine, labelStartup);
           
            MessageBox.Show(GetMessageBoxText(reasonMsg, solution), caption, MessageBoxButton.OK, MessageBoxImage.Error);
        }

        public static void ShowErrorControllerVersionMismatch(StartupWizardViewModel wizardDialogViewModel)
        {
            if (wizardDialogViewModel != null)
            {
                ShowErrorControllerVersionMismatch(GetCaption(wizardDialogViewModel));
            }
        }

        private static string GetCaption(StartupWizardViewModel wizardDialogViewModel)
        {
            var caption = string.Empty;
            var rd = new ResourceDictionary();
            rd.Source = new Uri("/CommonNetLib;component/Themes/Generic.xaml", UriKind.RelativeOrAbsolute);

            if (wizardDialogViewModel != null)
            {
                var controller = wizardDialogViewModel.Axis.Controller;
                var labelStartup = (string)rd[ResourceKeys.LabelStartup];
                // E.g. a startup label "Startup" and controller "Drive1" give "Startup - Drive1".
                caption = string.Format("{0} - {1}", labelStartup, controller.Label);
            }

            return caption;
        }

        private static string GetMessageBoxText(string errorMsg)
        {
            var rd = new ResourceDictionary();
            rd.Source = new Uri("/CommonNetLib;component/Themes/Generic.xaml", UriKind.RelativeOrAbsolute);

            var labelStartup = (string)rd[ResourceKeys.LabelStartup];
            var reason = string.Format((string)rd[ResourceKeys.ReasonPageValidationFailed], Environment.NewLine, labelStartup);
            var solution = string.Format((string)rd[ResourceKeys.SolutionPageValidationFailed], labelStartup);

            // A supplied message replaces the reason, while the solution text is always the
            // validation one.
            return GetMessageBoxText(string.IsNullOrEmpty(errorMsg) ? reason : errorMsg, solution);
        }

        private static string GetMessageBoxText(string reason, string solution)
        {
            // Layout: the reason, a blank line, the solution, then four line breaks.
            return string.Format("{0}{1}{1}{2}{1}{1}{1}{1}", reason, Environment.NewLine, solution);
        }

        private static string GetMessageBoxText(string errorMsg, string reasonMsg, string solutionMsg)
        {
            // Layout: the error, the reason and the solution, each followed by two line breaks.
            return string.Format("{0}{1}{1}{2}{1}{1}{3}{1}{1}", errorMsg, Environment.NewLine, reasonMsg, solutionMsg);
        }

        private static string GetValidationErrorMessageBoxText()
        {
            var rd = new ResourceDictionary();
            rd.Source = new Uri("/CommonNetLib;component/Themes/Generic.xaml", UriKind.RelativeOrAbsolute);

            var labelStartup = (string)rd[ResourceKeys.LabelStartup];
            var reason = string.Format((string)rd[ResourceKeys.ReasonPageValidationFailed], Environment.NewLine, labelStartup);
            var solution = string.Format((string)rd[ResourceKeys.SolutionPageValidationFailed], labelStartup);

            // Same texts as the one-argument GetMessageBoxText gives for an empty message.
            return GetMessageBoxText(reason, solution);
        }
    }
}
