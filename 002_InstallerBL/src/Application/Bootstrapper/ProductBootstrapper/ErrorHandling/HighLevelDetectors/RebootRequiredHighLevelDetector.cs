/*
 * Detects low-level results whose codes this class names as restart-related and turns them into a
 * RebootRequiredHighLevelError whose constructor takes a restartNowOrLater flag. An
 * MsiResultLowLevelError matches when its MSI code is 3010. A WindowsInstallerResultLowLevelError
 * matches when its event code, masked to the low 16 bits, is one of six listed codes.
 * IsSearchedHighLevelError decides both the match and the flag, and DetectError passes the flag to
 * CreateDetectResultEventArgs, which requests Result.Abort, sets Hidden from IsHiddenError and
 * wraps the error with CreateResult.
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

    public class RebootRequiredHighLevelDetector : HighLevelDetector
    {
        private RebootRequiredHighLevelError CreateHighLevelError(bool hidden, bool restartNowOrLater)
        {
            return new RebootRequiredHighLevelError(restartNowOrLater)
                {
                    Hidden = hidden
                };
        }

        public override bool DetectError(List<ErrorMessage> previousErrorMessages, out DetectResultEventArgs detectResultEventArgs)
        {
            detectResultEventArgs = null;
            bool restartNowOrLater;
            var detectedHighLevelError = IsSearchedHighLevelError(out restartNowOrLater);
            if (detectedHighLevelError)
            {
                detectResultEventArgs = CreateDetectResultEventArgs(previousErrorMessages, restartNowOrLater);
            }
            return detectedHighLevelError;
        }

        private bool IsSearchedHighLevelError(out bool restartNowOrLater)
        {
            // The flag is false by default, so the MSI 3010 path and the 1610 case both report a
            // match with restartNowOrLater false.
            restartNowOrLater = false;
            const uint eventSourceCodeFilter = 0xffff;
            const uint restartRequired1 = 1702;
            const uint systemRebootInitiated1 = 1703;
            const uint restartRequired2 = 1732;
            const uint systemRebootInitiated2 = 1902;
            const uint systemRebootInitiated3 = 1903;
            const uint rebootRequiredErrorCode = 3010;
            const uint successfully = 1610;
            var detected = false;
            var errorArgs = LowLevelError;
            if (errorArgs != null)
            {
                // The two branches are exclusive: an MSI result is never checked against the event
                // codes, and the reverse also holds.
                if (errorArgs is MsiResultLowLevelError)
                {
                    uint msiErrorCode;
                    var found = FindMsiErrorCode(LowLevelError, out msiErrorCode);
                    if (found)
                    {
                        if (msiErrorCode == rebootRequiredErrorCode)
                        {
                            detected = true;
                        }
                    }
                }
                else if (errorArgs is WindowsInstallerResultLowLevelError)
                {
                    uint eventErrorCode;
                    var found = FindFullEventUint32ErrorCode(LowLevelError, out eventErrorCode);
                    if (found)
                    {
                    // Only the low 16 bits are compared: 0x000106A6 & 0xffff is 0x06A6, which is
                    // 1702 and matches restartRequired1.
                    eventErrorCode &= eventSourceCodeFilter;
                    switch (eventErrorCode)
                    {
                        // 1610 is matched without setting the flag, so it yields an error with
                        // restartNowOrLater false.
                        case successfully:
                            detected = true;
                            break;
                        // The remaining five codes all set the flag to true; they are split over
                        // three arms that act alike.
                        case restartRequired1:
                        case systemRebootInitiated1:
                            restartNowOrLater = true;
                            detected = true;
                            break;
                        case restartRequired2:
                            restartNowOrLater = true;
                            detected = true;
                            break;
                        case systemRebootInitiated2:
                        case systemRebootInitiated3:
                            restartNowOrLater = true;
                            detected = true;
                            break;
                    }
                }
            }
            }
            return detected;
        }

        private DetectResultEventArgs CreateDetectResultEventArgs(List<ErrorMessage> previousErrorMessages, bool restartNowOrLater)
        {
            // Abort is requested for every match, including the ones reported with
            // restartNowOrLater false.
            SetResultEventArgResult(LowLevelError, Result.Abort);
            var hidden = IsHiddenError(previousErrorMessages);
            var highLevelError = CreateHighLevelError(hidden, restartNowOrLater);
            var detectResultEventArgs = CreateResult(highLevelError);
            return detectResultEventArgs;
        }
    }
}
