/*
 * Treats a Windows Installer result as a WindowsRegistryAccessHighLevelError when its event code,
 * masked to the low 16 bits, is one of sixteen listed codes. Only
 * WindowsInstallerResultLowLevelError instances are tested. FindFullEventUint32ErrorCode must find
 * a code before any comparison is made. On a match, the low-level result is set to Result.Abort,
 * Hidden comes from IsHiddenError over the earlier messages, and CreateResult wraps the error.
 * Otherwise DetectError returns false with a null out argument.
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

    public class WindowsRegistryAccessHighLevelDetector : HighLevelDetector
    {
        private WindowsRegistryAccessHighLevelError CreateHighLevelError(bool hidden)
        {
            return new WindowsRegistryAccessHighLevelError()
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
            // Keeps the low 16 bits: 0x00040579 & 0xffff is 0x0579, which is 1401 and matches
            // accessInvalid1.
            const uint eventSourceCodeFilter = 0xffff;
            const uint accessInvalid1 = 1401;
            const uint accessInvalid2 = 1402;
            const uint corruptAccessLoop = 1403;
            const uint corruptSecurityData = 1404;
            const uint entryNotFound = 1405;
            const uint invalidData = 1406;
            const uint invalidParameter1 = 1407;
            const uint keyAlreadyExists = 1408;
            // Named successfully, 1409 is still one of the matched codes and leads to the same
            // Abort result as the rest.
            const uint successfully = 1409;
            const uint windowsApiFailure = 1410;
            const uint appHostIISSetupFailed = 1904;
            const uint appHostIISSetupFailed2 = 1905;
            const uint splNameNotSupported = 1911;
            const uint splNameNotSupported2 = 1912;
            const uint accessDenied1 = 2908;
            const uint accessDenied2 = 2909;
            var detected = false;
            var errorArgs = LowLevelError;
            // The type test rejects null as well, so MSI results and other kinds fall through to
            // false.
            if (errorArgs != null && errorArgs is WindowsInstallerResultLowLevelError)
            {
                uint eventErrorCode;
                // When no code is found, no comparison is made and the result is false.
                var found = FindFullEventUint32ErrorCode(LowLevelError, out eventErrorCode);
                if (found)
                {
                eventErrorCode &= eventSourceCodeFilter;
                // All sixteen codes share one arm, and there is no default, so any other code
                // leaves detected false.
                switch (eventErrorCode)
                {
                    case accessInvalid1:
                    case accessInvalid2:
                    case corruptAccessLoop:
                    case corruptSecurityData:
                    case entryNotFound:
                    case invalidData:
                    case invalidParameter1:
                    case keyAlreadyExists:
                    case successfully:
                    case windowsApiFailure:
                    case appHostIISSetupFailed:
                    case appHostIISSetupFailed2:
                    case splNameNotSupported:
                    case splNameNotSupported2:
                    case accessDenied1:
                    case accessDenied2:
                        detected = true;
                        break;
                }
            }
            }
            return detected;
        }

        private DetectResultEventArgs CreateDetectResultEventArgs(List<ErrorMessage> previousErrorMessages)
        {
            // Abort is requested before Hidden is computed, so a hidden match still carries it.
            SetResultEventArgResult(LowLevelError, Result.Abort);
            var hidden = IsHiddenError(previousErrorMessages);
            var highLevelError = CreateHighLevelError(hidden);
            var detectResultEventArgs = CreateResult(highLevelError);
            return detectResultEventArgs;
        }
    }
}
