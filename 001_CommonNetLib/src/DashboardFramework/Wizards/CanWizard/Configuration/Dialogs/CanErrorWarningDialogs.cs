/*
 * Builds and shows modal error message boxes for CAN configuration failures. Each public method
 * looks up localized format strings in the shared resource dictionary and fills them with node,
 * parameter or PDO details. It then passes an error, reason and solution text to Show, which joins
 * them with blank lines and captions the box with the axis's controller label.
 */
using System.Windows;
using CommonNetLib.Common;
using CommonNetLib.ConfigurationFile.EddFile.ParameterDictionary.Classes;
using CommonNetLib.ManagedProxy.Axis;
using CommonNetLib.ManagedProxy.ConfigurationFile.EddFile.ParameterDictionary;
using CommonNetLib.Themes;

namespace CommonNetLib.DashboardFramework.Wizards.CanWizard.Configuration.Dialogs
{
    public static class CanErrorWarningDialogs
    {
        /// <summary>
        /// Three-space indent placed after a line break to set off a continuation line inside a
        /// reason text.
        /// </summary>
        private const string LineShift = "   ";
        public static void NodeIdAlreadyUsedErrorDialog(AxisProxy axisProxy, long nodeId, ParameterEntryProxy parameterEntryProxy)
        {
            // No dialog is shown when no conflicting parameter is given.
            if (parameterEntryProxy != null)
            {
                var errorMsg = string.Format((string)ResourceDictionaries.ResourceDictionary[ResourceKeys.MsgNodeIdAlreadyUsed], nodeId, parameterEntryProxy.Label);
                var errorSolution = (string)ResourceDictionaries.ResourceDictionary[ResourceKeys.SolutionUseAnotherNodeId];

                // The reason slot is left empty, so the box shows the error text and then the
                // solution, separated by the blank lines GetMessageBoxText adds.
                Show(axisProxy, errorMsg, string.Empty, errorSolution);
            }
        }

        public static void ObjectAlreadyMappedErrorDialog(AxisProxy axisProxy, string parameterName, string pdoName)
        {
            var errorMsg = (string)ResourceDictionaries.ResourceDictionary[ResourceKeys.MsgObjectNotMappable];
            var solutionMsg = string.Format((string)ResourceDictionaries.ResourceDictionary[ResourceKeys.ReasonObjectAlreadyMapped], parameterName, pdoName);

            Show(axisProxy, errorMsg, solutionMsg, string.Empty);
        }

        public static void ObjectSizeTooLargeErrorDialog(AxisProxy axisProxy, string parameterName, string pdoName, uint remainingBytes)
        {
            var errorMsg = (string)ResourceDictionaries.ResourceDictionary[ResourceKeys.MsgObjectNotMappable];
            var reasonMsg = string.Format((string)ResourceDictionaries.ResourceDictionary[ResourceKeys.ReasonObjectSizeToLarge], parameterName);
            // Picks the singular or plural resource for the remaining size. With remainingBytes 1
            // the "Byte" text is used; with 0 or 3 the "Bytes" text is used. Both branches start a
            // new, indented line.
            if (remainingBytes == 1)
            {
                reasonMsg += System.Environment.NewLine;
                reasonMsg += LineShift;
                reasonMsg += string.Format((string)ResourceDictionaries.ResourceDictionary[ResourceKeys.RemainingObjectSizeByte], pdoName, remainingBytes);
            }
            else
            {
                reasonMsg += System.Environment.NewLine;
                reasonMsg += LineShift;
                reasonMsg += string.Format((string)ResourceDictionaries.ResourceDictionary[ResourceKeys.RemainingObjectSizeBytes], pdoName, remainingBytes);
            }

            Show(axisProxy, errorMsg, reasonMsg, string.Empty);
        }

        public static void WriteObjectErrorDialog(AxisProxy axisProxy, ParameterEntryProxy parameter)
        {
            var errorMsg = (string)ResourceDictionaries.ResourceDictionary[ResourceKeys.MsgFailedWritingParameter];
            var solutionMsg = (string)ResourceDictionaries.ResourceDictionary[ResourceKeys.SolutionWriteParameterFailed];
            var reasonMsg = WriteParameterErrorReasonMsg(parameter);

            Show(axisProxy, errorMsg, reasonMsg, solutionMsg);
        }

        /// <summary>
        /// Blocks until the user dismisses the box, which has an OK button and an error icon.
        /// </summary>
        private static void Show(AxisProxy axisProxy, string errorMsg, string reasonMsg, string errorSolution)
        {
            MessageBox.Show(GetMessageBoxText(errorMsg, reasonMsg, errorSolution),
                GetCaption(axisProxy),
                MessageBoxButton.OK,
                MessageBoxImage.Error);
        }

        /// <summary>
        /// Returns an empty reason when no parameter is given. Otherwise it reads the parameter's
        /// current value and unit, and feeds the format string newline as {0}, tab as {1}, index,
        /// sub-index, label, value, unit, and LineShift as {7}.
        /// </summary>
        private static string WriteParameterErrorReasonMsg(ParameterEntryProxy parameterEntryProxy)
        {
            var reasonMsg = string.Empty;
            if (parameterEntryProxy != null)
            {
                var value = string.Empty;
                var unit = string.Empty;
                parameterEntryProxy.GetValue(ref value, ref unit, ValueFormat.Default);
                reasonMsg= string.Format((string)ResourceDictionaries.ResourceDictionary[ResourceKeys.ReasonWriteParameterFailed],
                    System.Environment.NewLine,
                    '\t',
                    parameterEntryProxy.Index,
                    parameterEntryProxy.SubIndex,
                    parameterEntryProxy.Label,
                    value,
                    unit,
                    LineShift);
            }

            return reasonMsg;
        }

        private static string GetMessageBoxText(string errorMsg, string reasonMsg, string solutionMsg)
        {
            // {1} is the newline and is used twice after each part. For example, "E", "R", "S"
            // become "E", blank line, "R", blank line, "S" and a trailing blank line. An empty
            // part still leaves its blank lines.
            return string.Format("{0}{1}{1}{2}{1}{1}{3}{1}{1}", errorMsg , System.Environment.NewLine, reasonMsg, solutionMsg);
        }

        private static string GetCaption(AxisProxy axisProxy)
        {
            var caption = string.Empty;
            // Loads Generic.xaml into a new dictionary on every call instead of using the shared
            // ResourceDictionaries lookup the message texts use.
            var resourceDictionary = new ResourceDictionary { Source = new System.Uri("/CommonNetLib;component/Themes/Generic.xaml", System.UriKind.RelativeOrAbsolute) };
            // A null axis gives an empty caption. Otherwise the caption reads "<CANopen label> -
            // <controller label>".
            if (axisProxy != null)
            {
                var controller = axisProxy.Controller;
                var labelKey = (string)resourceDictionary[ResourceKeys.LabelCanOpen];
                caption = $"{labelKey} - {controller.Label}";
            }

            return caption;
        }
    }
}
