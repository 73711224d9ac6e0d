/*
 * Classifies Windows Installer results as a NotSignedOrCorruptedFileHighLevelError when their
 * event code is in a fixed set of verification, catalog, file-hash and signature codes. Only
 * WindowsInstallerResultLowLevelError instances are examined. FindFullEventUint32ErrorCode
 * supplies the full 32-bit code, which is masked to its low 16 bits before the switch. A match
 * leads to Result.Abort on the low-level error, a Hidden flag from IsHiddenError and a result
 * built by CreateResult; otherwise DetectError returns false with a null out argument.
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

    public class NotSignedOrCorruptedFileHighLevelDetector : HighLevelDetector
    {
        private NotSignedOrCorruptedFileHighLevelError CreateHighLevelError(bool hidden)
        {
            return new NotSignedOrCorruptedFileHighLevelError()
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
            // Mask that keeps the low 16 bits; for example 0x00020531 & 0xffff gives 0x0531, which
            // is 1329 and matches verificationFailed1.
            const uint eventSourceCodeFilter = 0xffff;
            const uint verificationFailed1 = 1329;
            const uint verificationFailed2 = 1330;
            const uint catalogNotValid = 1335;
            const uint fileHashMissing = 2355;
            const uint missingFileHash = 2370;
            const uint notificationInfo10 = 2372;
            const uint notificationInfo11 = 2373;
            const uint notificationInfo12 = 2374;
            const uint badDigitalSignatureIntegrity = 2754;
            const uint verificationFailed3 = 2766;
            var detected = false;
            var errorArgs = LowLevelError;
            // The type test also rejects null, so MSI results and other low-level error kinds
            // never reach the code lookup.
            if (errorArgs != null && errorArgs is WindowsInstallerResultLowLevelError)
            {
                uint eventErrorCode;
                var found = FindFullEventUint32ErrorCode(LowLevelError, out eventErrorCode);
                if (found)
                {
                // Without the mask, a code carrying any bits above the low 16 would match none of
                // the cases.
                eventErrorCode &= eventSourceCodeFilter;
                // All ten listed codes fall through to one arm, and there is no default, so any
                // other code leaves detected false.
                switch (eventErrorCode)
                {
                    case verificationFailed1:
                    case verificationFailed2:
                    case catalogNotValid:
                    case fileHashMissing:
                    case missingFileHash:
                    case notificationInfo10:
                    case notificationInfo11:
                    case notificationInfo12:
                    case badDigitalSignatureIntegrity:
                    case verificationFailed3:
                        detected = true;
                        break;
                }
            }
            }
            return detected;
        }

        private DetectResultEventArgs CreateDetectResultEventArgs(List<ErrorMessage> previousErrorMessages)
        {
            SetResultEventArgResult(LowLevelError, Result.Abort);
            var hidden = IsHiddenError(previousErrorMessages);
            var highLevelError = CreateHighLevelError(hidden);
            var detectResultEventArgs = CreateResult(highLevelError);
            return detectResultEventArgs;
        }
    }
}
