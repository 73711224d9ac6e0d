/*
 * Checks for a fatal error in two stages and keeps a detail text for display.
 * IsSearchedHighLevelError first looks at the event args of LowLevelError. A non-zero status there
 * is turned into system message text, and a DALTELIX error into its string form. Only if that
 * finds nothing does it fall back to the LowLevelError's own type, accepting a Windows Installer
 * result that reports itself as an error. On a match, CreateDetectResultEventArgs marks the result
 * as Error and reads the hidden flag from the earlier messages. It then builds a
 * FatalHighLevelError carrying the detail text and wraps it through CreateResult.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.HighLevelErrors;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.LowLevelErrors.Errors;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.Message;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.Events;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

namespace InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.HighLevelDetectors
{
    /// <summary>
    /// Treats any non-zero Burn status, any DALTELIX error, and any Windows Installer result that
    /// IsAnError reports as fatal. Where it runs relative to the more specific detectors decides
    /// which of them get to classify an error first.
    /// </summary>
    public class FatalErrorHighLevelDetector : HighLevelDetector
    {
        private FatalHighLevelError CreateHighLevelError(bool hidden, string errorMessage)
        {
            return new FatalHighLevelError
            {
                DetailInformation = errorMessage,
                Hidden = hidden
            };
        }

        public override bool DetectError(List<ErrorMessage> previousErrorMessages, out DetectResultEventArgs detectResultEventArgs)
        {
            detectResultEventArgs = null;

            bool isHandled = IsSearchedHighLevelError(out string errorMessage);

            if (isHandled)
            {
                detectResultEventArgs = CreateDetectResultEventArgs(previousErrorMessages, errorMessage);
            }

            return isHandled;
        }

        private bool IsSearchedHighLevelError(out string detailMessage)
        {
            bool isHandled = false;
            // Starts empty, so a failed check hands back an empty string rather than null.
            detailMessage = string.Empty;

            if (LowLevelError.EventArgs != null)
            {
                switch (LowLevelError.EventArgs)
                {
                    // A zero status does not match, so successful status events fall through to
                    // the second stage below.
                    case ResultStatusEventArgs resultStatusEventArgs when resultStatusEventArgs.Status != 0:
                        detailMessage = GetExceptionMessage(resultStatusEventArgs.Status);
                        isHandled = true;
                        break;
                    case StatusEventArgs statusEventArgs when statusEventArgs.Status != 0:
                        detailMessage = GetExceptionMessage(statusEventArgs.Status);
                        isHandled = true;
                        break;
                    // Every DALTELIX error reaching this point is fatal, whatever its kind.
                    case DaltelixErrorEventArgs daltelixErrorEventArgs:
                        // The detail is the event args' own string form rather than a system
                        // message, because a DALTELIX error has no Win32 status code.
                        detailMessage = daltelixErrorEventArgs.ToString();
                        isHandled = true;
                        break;
                }
            }

            // Runs only when the event args gave no match, so the event-args detail always wins
            // over the Windows Installer result's text.
            if (!isHandled && LowLevelError != null)
            {
                switch (LowLevelError)
                {
                    case WindowsInstallerResultLowLevelError windowsInstallerResultLowLevelError:
                        // The low-level error decides for itself whether its code is an error; a
                        // non-error Windows Installer result leaves isHandled false.
                        if (windowsInstallerResultLowLevelError.IsAnError())
                        {
                            detailMessage = windowsInstallerResultLowLevelError.ToString();
                            isHandled = true;
                        }
                        break;
                }
            }

            return isHandled;
        }

        private DetectResultEventArgs CreateDetectResultEventArgs(
            List<ErrorMessage> previousErrorMessages, 
            string detailMessage)
        {
            SetResultEventArgResult(LowLevelError, Result.Error);
            bool isHidden = IsHiddenError(previousErrorMessages);
            FatalHighLevelError fatalError = CreateHighLevelError(isHidden, detailMessage);

            return CreateResult(fatalError);
        }

        /// <summary>
        /// new Win32Exception(int) takes its message from the operating system's text for that
        /// code, so the detail follows the system's language.
        /// </summary>
        private string GetExceptionMessage(int error)
        {
            string message = string.Empty;

            Win32Exception win32Exception = new Win32Exception(error);

            // Prefers the inner exception's message when one is present; otherwise the exception's
            // own message is used.
            if (win32Exception.InnerException != null)
            {
                message = win32Exception.InnerException.Message;
            }
            else
            {
                message = win32Exception.Message;
            }

            return message;
        }

    }
}
