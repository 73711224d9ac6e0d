/*
 * Recognises a DaltelixErrorEventArgs carrying ProductIsRunningWhileUninstallInstaller and reports
 * it as a ProductIsRunningWhileUninstallInstallerHighLevelError. DetectError builds result
 * arguments only after IsSearchedHighLevelError matches. CreateDetectResultEventArgs then requests
 * Result.Abort for the low-level error and sets Hidden from IsHiddenError. It also copies Source
 * and Action from the event arguments onto the error and wraps it with CreateResult.
 */
namespace InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.HighLevelDetectors
{
    using System.Collections.Generic;

    using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;


    using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.Events;
    using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.LowLevelErrors;
    using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.HighLevelErrors;
    using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.Message;

    public class ProductIsRunningWhileUninstallInstallerHighLevelErrorDetector : HighLevelDetector
    {
        private ProductIsRunningWhileUninstallInstallerHighLevelError CreateHighLevelError(bool hidden)
        {
            return new ProductIsRunningWhileUninstallInstallerHighLevelError()
                {
                    Hidden = hidden
                };
        }

        public override bool DetectError(List<ErrorMessage> previousErrorMessages, out DetectResultEventArgs detectResultEventArgs)
        {
            // Left null when no match is found.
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
            var detected = false;
            var eventArgs = LowLevelError.EventArgs as DaltelixErrorEventArgs;
            // Any other event-argument type casts to null and fails the first half of the test
            // before DaltelixError is read.
            if (eventArgs != null && eventArgs.DaltelixError == DaltelixErrors.ProductIsRunningWhileUninstallInstaller)
            {
                detected = true;
            }
            return detected;
        }

        private DetectResultEventArgs CreateDetectResultEventArgs(List<ErrorMessage> previousErrorMessages)
        {
            // Abort is requested before the error is built, independent of the Hidden flag
            // computed next.
            SetResultEventArgResult(LowLevelError, Result.Abort);
            var hidden = IsHiddenError(previousErrorMessages);
            var highLevelError = CreateHighLevelError(hidden);
            // On the only call path the match has already shown this cast succeeds; the check
            // keeps the copy from failing if it did not.
            var eventArgs = LowLevelError.EventArgs as DaltelixErrorEventArgs;
            if (eventArgs != null)
            {
                highLevelError.Application = eventArgs.Source;
                highLevelError.Action = eventArgs.Action;
            }
            var detectResultEventArgs = CreateResult(highLevelError);
            return detectResultEventArgs;
        }
    }
}
