/*
 * Recognises a low-level error as a user-cancelled elevation and turns it into an
 * ElevationFailedHighLevelError. A match is either a DaltelixErrorEventArgs carrying
 * ElevationCanceledByUser or an MsiResultLowLevelError whose MSI code, found through
 * FindMsiErrorCode, equals 1602. DetectError runs the check first and builds result arguments only
 * on a match. On a match, Result.Abort goes to SetResultEventArgResult, IsHiddenError sets the
 * Hidden flag from the earlier messages, and CreateResult wraps the new error.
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

    /// <summary>
    /// Detects elevation cancelled by the user, either from an DALTELIX error or from the MSI result
    /// elevationCanceledErrorCode.
    /// </summary>
    public class ElevationFailedHighLevelDetector : HighLevelDetector
    {
        /// <summary>
        /// Hidden is the only value set on the new error, and CreateDetectResultEventArgs supplies
        /// it from IsHiddenError.
        /// </summary>
        private ElevationFailedHighLevelError CreateHighLevelError(bool hidden)
        {
            return new ElevationFailedHighLevelError()
                {
                    Hidden = hidden
                };
        }

        public override bool DetectError(List<ErrorMessage> previousErrorMessages, out DetectResultEventArgs detectResultEventArgs)
        {
            // An out parameter must be set on every path, so this runs first; callers get null
            // whenever the method returns false.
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
            const uint elevationCanceledErrorCode = 1602;
            var detected = false;
            var eventArgs = LowLevelError.EventArgs as DaltelixErrorEventArgs;
            // An error with DaltelixErrorEventArgs never reaches the MSI check, even if it is not
            // ElevationCanceledByUser.
            if (eventArgs != null)
            {
                if (eventArgs.DaltelixError == DaltelixErrors.ElevationCanceledByUser)
                {
                    detected = true;
                }
            } 
            else if (LowLevelError is MsiResultLowLevelError)
            {
                uint msiErrorCode;
                // When FindMsiErrorCode reports no code, detected stays false, so an MSI result
                // without a readable code is never taken as a cancelled elevation.
                var found = FindMsiErrorCode(LowLevelError, out msiErrorCode);
                if (found)
                {
                    if (msiErrorCode == elevationCanceledErrorCode)
                    {
                        detected = true;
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
