/*
 * Splits a WPF TextBlock's plain text into inline runs, wrapping each tagged span in a Bold or in
 * a Hyperlink bound to a command. The two public methods pick a tag pair and an inline factory and
 * hand them to a FormatTextBlock overload. That overload calls ContainOccurence to find the next
 * pair, adds the text before it as a plain Run, wraps the tagged text, and repeats on the
 * remainder. Exceptions are caught and logged through WixLogger rather than passed to the caller.
 */
using System;
using System.Reflection;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using InstallerNetLib.Helpers;
using InstallerNetLib.Logging;

namespace ProductBootstrapperUI.Views.Common.Helpers
{
    public class TextBlockFormatter
    {
        public static string BoldPrefix
        {
            get { return "<bold>"; }
        }

        public static string BoldPostfix
        {
            get { return "</bold>"; }
        }

        public static string HyperlinkPrefix
        {
            get { return "<hyperlink>"; }
        }

        public static string HyperlinkPostfix
        {
            get { return "</hyperlink>"; }
        }

        #region internal functions

        public void FormatBoldInTextBlock(TextBlock textBlock)
        {
            try
            {
                FormatTextBlock(textBlock, BoldPrefix, BoldPostfix, run => new Bold(run));
            }
            catch (Exception e)
            {
                LogException(MethodBase.GetCurrentMethod()?.Name, e);
            }
        }

        public void FormatHyperLinkInTextBlock(TextBlock textBlock, ICommand command)
        {
            try
            {
                FormatTextBlock(textBlock, HyperlinkPrefix, HyperlinkPostfix, command, HyperLinkFormatter);
            }
            catch (Exception e)
            {
                LogException(MethodBase.GetCurrentMethod()?.Name, e);
            }
        }
        private Inline HyperLinkFormatter(Run run, ICommand command)
        {
            return new Hyperlink(run) { Command = command };
        }

        /// <summary>
        /// Same loop as the overload below, except the command is passed through to the formatter
        /// for each wrapped run.
        /// </summary>
        private void FormatTextBlock(TextBlock textBlock, string prefix, string postfix, ICommand command, Func<Run, ICommand, Inline> formatter)
        {
            var textContent = textBlock?.Text;

            // If the text is null or empty, or has no valid tag pair, the TextBlock is left
            // exactly as it was.
            if (ContainOccurence(textContent, prefix, postfix, out var startIndex, out var endIndex) && textBlock != null)
            {
                // Both Text and Inlines are emptied before rebuilding, so only the runs added
                // below stay in the block.
                textBlock.Text = string.Empty;
                textBlock.Inlines.Clear();
                do
                {
                    textBlock.Inlines.Add(new Run(textContent.Substring(0, startIndex)));
                    // For "a <bold>b</bold> c": startIndex is 2 and endIndex is 9, so the
                    // substring starts at 8 with length 1, giving "b"; the remainder becomes " c".
                    var boldRun = new Run(textContent.Substring(startIndex + prefix.Length, endIndex - (startIndex + prefix.Length)));
                    textBlock.Inlines.Add(formatter(boldRun, command));

                    textContent = textContent.Substring(endIndex + postfix.Length);
                } while (ContainOccurence(textContent, prefix, postfix, out startIndex, out endIndex));

                // Adds whatever follows the last closing tag, which may be an empty run.
                textBlock.Inlines.Add(new Run(textContent));
            }
        }

        private void FormatTextBlock(TextBlock textBlock, string prefix, string postfix, Func<Run, Inline> formatter)
        {
            var textContent = textBlock?.Text;

            if (ContainOccurence(textContent, prefix, postfix, out var startIndex, out var endIndex) && textBlock != null)
            {
                textBlock.Text = string.Empty;
                textBlock.Inlines.Clear();
                do
                {
                    textBlock.Inlines.Add(new Run(textContent.Substring(0, startIndex)));
                    var boldRun = new Run(textContent.Substring(startIndex + prefix.Length, endIndex - (startIndex + prefix.Length)));
                    textBlock.Inlines.Add(formatter(boldRun));

                    textContent = textContent.Substring(endIndex + postfix.Length);
                } while (ContainOccurence(textContent, prefix, postfix, out startIndex, out endIndex));

                textBlock.Inlines.Add(new Run(textContent));
            }
        }

        #endregion

        #region private functions

        /// <summary>
        /// Both tags are searched case-insensitively from the start of the text, each on its own. A
        /// pair counts only if the opening tag ends before the first closing tag with at least one
        /// character between them. So "&lt;bold&gt;&lt;/bold&gt;" or a closing tag placed before
        /// the opening one yields false, and that text stays plain.
        /// </summary>
        private bool ContainOccurence(string text, string prefix, string postfix, out int startIndex, out int endIndex)
        {
            var contains = false;
            startIndex = -1;
            endIndex = -1;

            if (!string.IsNullOrEmpty(text) && !string.IsNullOrEmpty(prefix) && !string.IsNullOrEmpty(postfix))
            {
                startIndex = text.IndexOf(prefix, StringComparison.InvariantCultureIgnoreCase);
                endIndex = text.IndexOf(postfix, StringComparison.InvariantCultureIgnoreCase);
                contains = startIndex > -1 && endIndex > -1 && startIndex + prefix.Length < endIndex;
            }
            return contains;
        }

        private void LogException(string methodName, Exception exception)
        {
            // The log entry names this class and the calling method.
            WixLogger.Exception(GetClassMethodInfo(methodName), exception);
        }

        private string GetClassMethodInfo(string methodName)
        {
            return ReflectHelper.GetClassMethodInfo(GetType(), methodName);
        }

        #endregion
    }
}
