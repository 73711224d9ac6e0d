/*
 * Shows modal CAN wizard message boxes for validation failures, general errors, warnings and lost
 * node communication. Each public method builds its text through one of the GetMessageBoxText
 * overloads and its caption through GetCaption. Both load the Generic.xaml resource dictionary
 * anew on each call to look up localized labels, reasons and solutions. Errors use the Hand icon
 * and warnings use the Exclamation icon. Every box has only an OK button.
 */
using System.Windows;

namespace CommonNetLib.DashboardFramework.Wizards.CanWizard.Dialogs
{
    public static class CanWizardMessageDialog
    {
        /// <summary>
        /// Indent placed before each of the error, reason and solution blocks, and after every line
        /// break that FormatSolutionText inserts into the solution.
        /// </summary>
        private const string LineShift = "   ";

        /// <summary>
        /// With no message given, the text is the generic page-validation-failed reason and
        /// solution.
        /// </summary>
        public static void Show(CanWizardViewModel wizardDialogViewModel)
        {
            MessageBox.Show(GetValidationErrorMessageBoxText(),
                GetCaption(wizardDialogViewModel),
                MessageBoxButton.OK,
                MessageBoxImage.Hand);
        }

        /// <summary>
        /// A null or empty errorMsg falls back to the generic validation reason; the solution is
        /// always the generic validation solution.
        /// </summary>
        public static void Show(CanWizardViewModel wizardDialogViewModel, string errorMsg)
        {
            MessageBox.Show(GetMessageBoxText(errorMsg),
                GetCaption(wizardDialogViewModel),
                MessageBoxButton.OK,
                MessageBoxImage.Hand);
        }

        public static void Show(CanWizardViewModel wizardDialogViewModel, string errorMsg, string reasonMsg, string errorSolution)
        {
            MessageBox.Show(GetMessageBoxText(errorMsg, reasonMsg, errorSolution),
                GetCaption(wizardDialogViewModel),
                MessageBoxButton.OK,
                MessageBoxImage.Hand);
        }

        public static void ShowWarning(CanWizardViewModel wizardDialogViewModel, string warningMsg, string reasonMsg, string warningSolution)
        {
            MessageBox.Show(GetMessageBoxText(warningMsg, reasonMsg, warningSolution),
                GetCaption(wizardDialogViewModel),
                MessageBoxButton.OK,
                MessageBoxImage.Exclamation);
        }

        public static void ShowErrorNoConnection(string caption)
        {
            ResourceDictionary rd = new ResourceDictionary();
            rd.Source = new System.Uri("/CommonNetLib;component/Themes/Generic.xaml", System.UriKind.RelativeOrAbsolute);

            var reason = (string)rd[Themes.ResourceKeys.ReasonNoCommunication];
            var solution = (string)rd[Themes.ResourceKeys.SolutionEnsureNodeOnline];

            MessageBox.Show(GetMessageBoxText(reason, solution),
                caption,
                MessageBoxButton.OK,
                MessageBoxImage.Hand);
        }

        /// <summary>
        /// Shows nothing when the view model is null.
        /// </summary>
        public static void ShowErrorNoConnection(CanWizardViewModel wizardDialogViewModel)
        {
            if (wizardDialogViewModel != null)
            {
                ShowErrorNoConnection(GetCaption(wizardDialogViewModel));
            }
        }

        /// <summary>
        /// Returns an empty caption for a null view model. Otherwise it joins the CANopen label and
        /// the controller label with a dash, so label X and controller Y give X - Y.
        /// </summary>
        private static string GetCaption(CanWizardViewModel wizardDialogViewModel)
        {
            string retVal = string.Empty;
            ResourceDictionary rd = new ResourceDictionary();
            rd.Source = new System.Uri("/CommonNetLib;component/Themes/Generic.xaml", System.UriKind.RelativeOrAbsolute);
            
            if (wizardDialogViewModel != null)
            {
                var controller = wizardDialogViewModel.Axis.Controller;
                var label = (string)rd[Themes.ResourceKeys.LabelCanOpen];

                retVal = string.Format(@"{0} - {1}", label, controller.Label);
            }
            
            return retVal;
        }

        private static string GetMessageBoxText(string errorMsg)
        {
            ResourceDictionary rd = new ResourceDictionary();
            rd.Source = new System.Uri("/CommonNetLib;component/Themes/Generic.xaml", System.UriKind.RelativeOrAbsolute);

            var wizardName = (string)rd[Themes.ResourceKeys.LabelCanOpen];
            // The reason resource takes a line break as {0} and the wizard name as {1}; the
            // solution resource takes the wizard name as {0}.
            var reason = string.Format((string)rd[Themes.ResourceKeys.ReasonPageValidationFailed], System.Environment.NewLine, wizardName);
            var solution = string.Format((string)rd[Themes.ResourceKeys.SolutionPageValidationFailed], wizardName);

            return GetMessageBoxText(string.IsNullOrEmpty(errorMsg) ? reason : errorMsg, solution);
        }

        private static string GetMessageBoxText(string reason, string solution)
        {

            // Produces the reason, two line breaks, the solution and four trailing line breaks.
            return string.Format(@"{0}{1}{1}{2}{1}{1}{1}{1}",
                reason,
                System.Environment.NewLine,
                solution);
        }

        private static string GetMessageBoxText(string errorMsg, string reasonMsg, string solutionMsg)
        {

            // Each of the three blocks is prefixed by LineShift and followed by two line breaks,
            // so error, reason and solution appear as indented paragraphs separated by blank
            // lines.
            return string.Format(@"{0}{1}{2}{2}{0}{3}{2}{2}{0}{4}{2}{2}",
                LineShift,
                errorMsg,
                System.Environment.NewLine,
                reasonMsg,
                FormatSolutionText(solutionMsg));
        }

        private static string FormatSolutionText(string errorSolution)
        {
            string lineShift = System.Environment.NewLine + LineShift;
            // The solution text is used as a format string, and every {0} in it becomes a line
            // break plus LineShift. For example, Check A.{0}Check B. puts Check B. on its own
            // indented line. A null solution makes string.Format throw ArgumentNullException, and
            // a {1} or higher placeholder throws FormatException.
            errorSolution = string.Format(errorSolution, lineShift);

            return errorSolution;
        }

        /// <summary>
        /// Yields the same text as GetMessageBoxText(errorMsg) called with an empty errorMsg.
        /// </summary>
        private static string GetValidationErrorMessageBoxText()
        {
            ResourceDictionary rd = new ResourceDictionary();
            rd.Source = new System.Uri("/CommonNetLib;component/Themes/Generic.xaml", System.UriKind.RelativeOrAbsolute);

            var wizardName = (string)rd[Themes.ResourceKeys.LabelCanOpen];

            var reason = string.Format((string)rd[Themes.ResourceKeys.ReasonPageValidationFailed], System.Environment.NewLine, wizardName);
            string solution = string.Format((string)rd[Themes.ResourceKeys.SolutionPageValidationFailed], wizardName);

            return GetMessageBoxText(reason, solution);
        }
    }
}
