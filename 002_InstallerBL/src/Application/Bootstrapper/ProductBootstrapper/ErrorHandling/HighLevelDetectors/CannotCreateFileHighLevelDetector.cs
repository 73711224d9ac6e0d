/*
 * Turns a failure to create a target file into a CanNotCreateFileTargetHighLevelError that offers
 * only an OK option. DetectError checks the current LowLevelError. A Windows Installer result
 * matches on codes 1301, 1315, 1336 or 1312. An MSI result matches only on code -2147023293 raised
 * by one of three completion events. On a match, the result is marked as Error, the hidden flag is
 * worked out from the earlier messages, and CreateResult wraps the error.
 */
using System;
using System.Collections.Generic;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.HighLevelErrors;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.LowLevelErrors;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.LowLevelErrors.Errors;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.Message;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.Events;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

namespace InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.HighLevelDetectors
{
    public class CannotCreateFileHighLevelDetector : HighLevelDetector
    {
        /// <summary>
        /// Attaches the current LowLevelError to the new error; the only caller passes EOptions.OK.
        /// </summary>
        private CanNotCreateFileTargetHighLevelError CreateHighLevelError(bool hidden, EOptions options)
        {
            return new CanNotCreateFileTargetHighLevelError(options, LowLevelError, hidden);
        }

        public override bool DetectError(List<ErrorMessage> previousErrorMessages, out DetectResultEventArgs detectResultEventArgs)
        {
            detectResultEventArgs = null;

            // Returns false for any LowLevelError that is neither a Windows Installer result nor
            // an MSI result, and the out argument then stays null.
            bool isHandled = IsSearchedHighLevelError(previousErrorMessages, LowLevelError);

            if (isHandled)
            {
                detectResultEventArgs = CreateDetectResultEventArgs(previousErrorMessages);
            }

            return isHandled;
        }

        private bool IsSearchedHighLevelError(List<ErrorMessage> previousErrorMessages, LowLevelError lowLevelError)
        {
            bool isHandled = false;

            if (lowLevelError is WindowsInstallerResultLowLevelError windowsInstallerError)
            {
                isHandled = IsSearchedHighLevelError(windowsInstallerError);
            }

            if (lowLevelError is MsiResultLowLevelError msiResultLowLevelError)
            {


                // An MSI result with a matching code counts only when the earlier messages already
                // hold this same high-level error raised from a Windows Installer result.
                if (IsPreviousFoundViaWindowsInstallerResult(previousErrorMessages))
                {
                    // Msi results are not unique regardings their error code.
                    isHandled = IsSearchedHighLevelError(msiResultLowLevelError);
                }
            }

            return isHandled;
        }

        private bool IsPreviousFoundViaWindowsInstallerResult(List<ErrorMessage> previousErrorMessages)
        {
            // Only the found flag is used; the selected option written to this variable is
            // discarded.
            Result resultSelectedUserOption;

            return FindPreviousSelectedUserOption<CanNotCreateFileTargetHighLevelError, 
                WindowsInstallerResultLowLevelError>(previousErrorMessages, out resultSelectedUserOption);
        }

        private bool IsSearchedHighLevelError(WindowsInstallerResultLowLevelError windowsInstallerError)
        {
            return (windowsInstallerError.ErrorCode == 1301 || 
                    windowsInstallerError.ErrorCode == 1315 || 
                    windowsInstallerError.ErrorCode == 1336 || 
                    windowsInstallerError.ErrorCode == 1312);
        }

        /// <summary>
        /// Both conditions must hold: a matching code alone is not enough unless the event args
        /// come from package, execute or apply completion.
        /// </summary>
        private bool IsSearchedHighLevelError(MsiResultLowLevelError msiResultLowLevelError)
        {
            return msiResultLowLevelError.ErrorCode == -2147023293 && 
                   (msiResultLowLevelError.EventArgs is ExecutePackageCompleteEventArgs ||
                    msiResultLowLevelError.EventArgs is ExecuteCompleteEventArgs || 
                    msiResultLowLevelError.EventArgs is ApplyCompleteEventArgs);
        }

        private DetectResultEventArgs CreateDetectResultEventArgs(
            List<ErrorMessage> previousErrorMessages)
        {
            // Marks the low-level error's result as Error before the high-level error is built and
            // wrapped.
            SetResultEventArgResult(LowLevelError, Result.Error);

            bool isHiddenError = IsHiddenError(previousErrorMessages);

            CanNotCreateFileTargetHighLevelError fatalError = 
                CreateHighLevelError(isHiddenError, EOptions.OK); // There is only the OK button

            return CreateResult(fatalError);
        }
    }
}
