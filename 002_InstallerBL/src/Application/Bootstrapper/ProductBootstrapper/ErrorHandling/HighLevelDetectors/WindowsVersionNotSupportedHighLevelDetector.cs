/*
 * Checks whether a low-level error is an MSI result carrying code 1633 or 1654 and, if so, turns
 * it into a WindowsVersionNotSupportedHighLevelError. On a match, DetectError marks the low-level
 * error's result as Abort, then asks IsHiddenError about the earlier messages, then wraps the new
 * error via CreateResult. On no match the out argument is null and the low-level error is left
 * untouched.
 */
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.HighLevelErrors;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.Message;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.LowLevelErrors.Errors;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using System.Collections.Generic;

namespace InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.HighLevelDetectors
{
    public class WindowsVersionNotSupportedHighLevelDetector : HighLevelDetector
    {
        private WindowsVersionNotSupportedHighLevelError CreateHighLevelError(bool hidden)
        {
            return new WindowsVersionNotSupportedHighLevelError
            {
                Hidden = hidden
            };
        }

        public override bool DetectError(List<ErrorMessage> previousErrorMessages, out DetectResultEventArgs detectResultEventArgs)
        {
            detectResultEventArgs = null;

            var isHighLevelError = IsSearchedHighLevelError();

            if (isHighLevelError)
            {
                detectResultEventArgs = CreateDetectResultEventArgs(previousErrorMessages);
            }

            return isHighLevelError;
        }

        private bool IsSearchedHighLevelError()
        {
            bool returnValue = false;

            // The type test runs first, so && keeps FindMsiErrorCode from being called on other
            // kinds of low-level error. An MSI error with any other code, such as 1603, returns
            // false.
            if (LowLevelError is MsiResultLowLevelError && FindMsiErrorCode(LowLevelError, out uint msiErrorCode))
            {
                if (msiErrorCode == 1633u || msiErrorCode == 1654u)
                {
                    returnValue = true;
                }
            }

            return returnValue;
        }

        private DetectResultEventArgs CreateDetectResultEventArgs(List<ErrorMessage> previousErrorMessages)
        {
            // Setup the Result action.
            SetResultEventArgResult(LowLevelError, Result.Abort);

            // Check whether we have to show the exception.
            bool hidden = IsHiddenError(previousErrorMessages);

            // Creating the high level error.
            WindowsVersionNotSupportedHighLevelError highLevelError = CreateHighLevelError(hidden);

            // Creating detect result event args.
            return CreateResult(highLevelError);
        }
    }
}
