/*
 * Turns engine error messages into text and writes them to the command-line console output. Each
 * received message first passes a presentation check. GetFormattedString then builds either the
 * high-level error text alone, or the formatted inner errors followed by the message itself and a
 * dashed separator.
 */
namespace InstallerBL.Application.Bootstrapper.ProductBootstrapper.Controllers.Commandline.Handler.Messages
{
    using System;
    using System.Text;
    using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.Logger.EndPoint;
    using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.Message;
    using InstallerBL.Application.Common.Helpers;

    public class CommandLineErrorMessageEndpoint : ErrorMessageEndpoint
    {
        /// <summary>
        /// When null, messages are still checked and formatted but nothing is written.
        /// </summary>
        public CommandLineConsoleOutput ConsoleOutput { get; set; }

        public override void ReceiveMessage(object sender, ErrorMessageEventArgs args)
        {
            LogStatusEvent(sender, args);
        }

        private void LogStatusEvent(object sender, ErrorMessageEventArgs eventArgs)
        {
            // Only messages approved by IsEventToPresent reach the console.
            if (eventArgs.ErrorMessage.IsEventToPresent())
            {
                string finalString = GetFormattedString(eventArgs?.ErrorMessage);
                if (finalString != null)
                {
                    ConsoleOutput?.WriteToConsoleFile(finalString, true);
                }
            }
        }

        /// <summary>
        /// High-level error text takes priority, and inner errors are then not printed. Otherwise
        /// each inner error is formatted recursively, so nested errors appear before their parent.
        /// For example, a message with inner errors A and B prints A, then B, then the message
        /// itself.
        /// </summary>
        private string GetFormattedString(ErrorMessage errorMessage)
        {
            StringBuilder finalLogString = new StringBuilder();

            if (errorMessage?.HighLevelError != null)
            {
                string highLevelErrorMessageString = errorMessage.FindHighLevelErrorMessageString();
                finalLogString.Append(highLevelErrorMessageString);
            }
            else
            {
                if (errorMessage?.InnerError != null)
                {
                    foreach (ErrorMessage innerErrorMessage in errorMessage.InnerError)
                    {
                        // Skips an entry that is the message itself, which would otherwise format
                        // the same message again without end.
                        if (innerErrorMessage != errorMessage)
                        {
                            finalLogString.Append(GetFormattedString(innerErrorMessage) + Environment.NewLine);
                        }
                    }
                }

                // Appends the error message's ToString and a separator line after the inner errors.
                finalLogString.Append(
                    Environment.NewLine + Environment.NewLine + errorMessage?.ToString() + Environment.NewLine + "--------------------------------" + Environment.NewLine);
            }

            return finalLogString.ToString();
        }
    }
}
