/*
 * Checks only the DALTELIX error carried in LowLevelError.EventArgs. The Windows Installer and MSI
 * result types are never consulted. On a match, CreateDetectResultEventArgs marks the result as
 * Error and reads the hidden flag from the earlier messages. It then builds a
 * HigherVersionAlreadyInstalledHighLevelError with no detail text and wraps it through
 * CreateResult.
 */
using System.Collections.Generic;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.HighLevelErrors;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.LowLevelErrors;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.Message;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.Events;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

namespace InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.HighLevelDetectors
{
    /// <summary>
    /// Maps the DALTELIX DowngradeDetected error to a "newer version already installed" error; every
    /// other error is ignored.
    /// </summary>
    public class HigherVersionAlreadyInstalledHighLevelDetector : HighLevelDetector
    {
        private HigherVersionAlreadyInstalledHighLevelError CreateHighLevelError(bool hidden)
        {
            return new HigherVersionAlreadyInstalledHighLevelError
            {
                Hidden = hidden,
            };
        }

        public override bool DetectError(List<ErrorMessage> previousErrorMessages, out DetectResultEventArgs detectResultEventArgs)
        {
            // Stays null when no downgrade is found, so callers must check the return value before
            // using it.
            detectResultEventArgs = null;

            bool isHandled = IsSearchedHighLevelError();

            if (isHandled)
            {
                detectResultEventArgs = CreateDetectResultEventArgs(previousErrorMessages);
            }

            return isHandled;
        }

        private bool IsSearchedHighLevelError()
        {
            bool isHandled = false;

            // The "as" cast with a null check skips non-DALTELIX events; LowLevelError itself must not
            // be null.
            DaltelixErrorEventArgs daltelixErrorEventArgs = LowLevelError.EventArgs as DaltelixErrorEventArgs;

            // Both checks are needed: a DALTELIX event of any other kind leaves isHandled false.
            if (daltelixErrorEventArgs != null && daltelixErrorEventArgs.DaltelixError == DaltelixErrors.DowngradeDetected)
            {
                isHandled = true;
            }

            return isHandled;
        }

        private DetectResultEventArgs CreateDetectResultEventArgs(
            List<ErrorMessage> previousErrorMessages)
        {
            // Marks the result as Error first, even though the error shown is an informational
            // downgrade notice.
            SetResultEventArgResult(LowLevelError, Result.Error);
            bool isHidden = IsHiddenError(previousErrorMessages);
            // The only state set on this error is the hidden flag; nothing from the event is
            // copied into it.
            HigherVersionAlreadyInstalledHighLevelError fatalError = CreateHighLevelError(isHidden);

            return CreateResult(fatalError);
        }
    }
}
