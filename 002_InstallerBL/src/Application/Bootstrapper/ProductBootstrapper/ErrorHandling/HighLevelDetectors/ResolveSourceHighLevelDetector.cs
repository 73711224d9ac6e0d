/*
 * Turns a DALTELIX error event into one of three download-related high-level errors and wraps it
 * with the inherited CreateResult. Unlike the other detectors shown, it writes no Result into the
 * event args and sets no Hidden flag. previousErrorMessages is never read.
 */
using System.Collections.Generic;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.Events;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.HighLevelErrors;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.LowLevelErrors;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.Message;

namespace InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.HighLevelDetectors
{
    /// <summary>
    /// Maps DALTELIX download and source errors to user-facing categories.
    /// </summary>
    public class ResolveSourceHighLevelDetector : HighLevelDetector
    {
        /// <summary>
        /// found stays false, and detectResultEventArgs null, for null event args, non-DALTELIX
        /// args and unmapped DALTELIX values.
        /// </summary>
        public override bool DetectError(List<ErrorMessage> previousErrorMessages,
            out DetectResultEventArgs detectResultEventArgs)
        {
            bool found = false;
            HighLevelError highLevelError = null;

            detectResultEventArgs = null;

            if (LowLevelError.EventArgs != null)
            {
                // Only DALTELIX error events are handled; every other low-level error returns false.
                if (LowLevelError.EventArgs is DaltelixErrorEventArgs daltelixErrorEventArgs)
                {
                    found = FindHighLevelError(daltelixErrorEventArgs, out highLevelError);
                }
            }

            if (found)
            {
                // highLevelError is non-null here, because FindHighLevelError assigns one in every
                // case that returns true.
                detectResultEventArgs = CreateResult(highLevelError);
            }

            return found;
        }

        /// <summary>
        /// Each mapped value creates a fresh error object. For example, WebServerNotAvailable
        /// yields a WebServerNotAvailableHighLevelError and returns true.
        /// </summary>
        private bool FindHighLevelError(DaltelixErrorEventArgs daltelixErrorEventArgs, out HighLevelError highLevelError)
        {
            bool found = false;
            highLevelError = null;
            // Any other DALTELIX error value is not found here, leaving it for other detectors.
            switch (daltelixErrorEventArgs.DaltelixError)
            {
                case DaltelixErrors.NoInternetConnection:
                    highLevelError = new NoInternetConnectionHighLevelError();
                    found = true;
                    break;
                case DaltelixErrors.WebServerNotAvailable:
                    highLevelError = new WebServerNotAvailableHighLevelError();
                    found = true;
                    break;
                case DaltelixErrors.FileNotAvailable:
                    highLevelError = new FileNotAvailableHighLevelError();
                    found = true;
                    break;
            }

            return found;
        }
    }
}
