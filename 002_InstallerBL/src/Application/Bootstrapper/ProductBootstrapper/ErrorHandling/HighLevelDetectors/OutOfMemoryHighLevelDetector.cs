/*
 * Reports a Windows Installer result as an OutOfMemoryHighLevelError when its masked event code is
 * 1802 or 2402. DetectError runs IsSearchedHighLevelError and calls CreateDetectResultEventArgs
 * only on a match. That method sets Result.Abort on the low-level error, derives Hidden from
 * IsHiddenError and wraps the error with CreateResult.
 */
namespace InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.HighLevelDetectors
{
    using System.Collections.Generic;

    using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;


    using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.Events;
    using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.LowLevelErrors;
    using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.LowLevelErrors.Errors;
    using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.HighLevelErrors;
    using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.Message;

    public class OutOfMemoryHighLevelDetector : HighLevelDetector
    {
        private OutOfMemoryHighLevelError CreateHighLevelError(bool hidden)
        {
            return new OutOfMemoryHighLevelError()
                {
                    Hidden = hidden,
                };
        }

        public override bool DetectError(List<ErrorMessage> previousErrorMessages, out DetectResultEventArgs detectResultEventArgs)
        {
            detectResultEventArgs = null;
            var detectedHighLevelError = IsSearchedHighLevelError();
            if (detectedHighLevelError)
            {
                detectResultEventArgs = CreateDetectResultEventArgs(previousErrorMessages);
            }
            return detectedHighLevelError;
        }

        private bool IsSearchedHighLevelError()
        {
            // Keeps the low 16 bits of the full code: 0x0003070A & 0xffff is 0x070A, which is 1802
            // and matches missingMemoryError1.
            const uint eventSourceCodeFilter = 0xffff;
            const uint missingMemoryError1 = 1802;
            const uint missingMemoryError2 = 2402;
            var detected = false;
            var errorArgs = LowLevelError;
            // Only WindowsInstallerResultLowLevelError is examined; a null LowLevelError or any
            // other kind returns false.
            if (errorArgs != null && errorArgs is WindowsInstallerResultLowLevelError)
            {
                uint eventErrorCode;
                var found = FindFullEventUint32ErrorCode(LowLevelError, out eventErrorCode);
                // If FindFullEventUint32ErrorCode finds no code, the comparison is skipped and
                // detected stays false.
                if (found)
                {
                eventErrorCode &= eventSourceCodeFilter;
                    if (eventErrorCode == missingMemoryError1 || eventErrorCode == missingMemoryError2)
                {
                    detected = true;
                }
            }
            }
            return detected;
        }

        private DetectResultEventArgs CreateDetectResultEventArgs(List<ErrorMessage> previousErrorMessages)
        {
            // Abort is set on the low-level error on every match, before Hidden is decided.
            SetResultEventArgResult(LowLevelError, Result.Abort);
            var hidden = IsHiddenError(previousErrorMessages);
            var highLevelError = CreateHighLevelError(hidden);
            var detectResultEventArgs = CreateResult(highLevelError);
            return detectResultEventArgs;
        }
    }
}
