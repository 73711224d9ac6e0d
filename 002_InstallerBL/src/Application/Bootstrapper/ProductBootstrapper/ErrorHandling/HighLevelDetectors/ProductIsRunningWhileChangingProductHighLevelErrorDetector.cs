/*
 * Turns a DaltelixErrorEventArgs carrying ProductIsRunningWhileChangingProduct into a
 * ProductIsRunningWhileChangingProductHighLevelError. The result goes through the usual steps:
 * Result.Abort is requested, Hidden comes from IsHiddenError, and CreateResult wraps the error. In
 * addition, the event's Source and Action are copied onto the high-level error as Application and
 * Action.
 */
namespace InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.HighLevelDetectors
{
    using System.Collections.Generic;

    using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;


    using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.Events;
    using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.LowLevelErrors;
    using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.HighLevelErrors;
    using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.Message;

    public class ProductIsRunningWhileChangingProductHighLevelErrorDetector : HighLevelDetector
    {
        private ProductIsRunningWhileChangingProductHighLevelError CreateHighLevelError(bool hidden)
        {
            return new ProductIsRunningWhileChangingProductHighLevelError()
                {
                    Hidden = hidden
                };
        }

        public override bool DetectError(List<ErrorMessage> previousErrorMessages, out DetectResultEventArgs detectResultEventArgs)
        {
            // Null on every path that returns false.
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
            // The null test guards the DaltelixError read for errors raised with other
            // event-argument types.
            if (eventArgs != null && eventArgs.DaltelixError == DaltelixErrors.ProductIsRunningWhileChangingProduct)
            {
                detected = true;
            }
            return detected;
        }

        private DetectResultEventArgs CreateDetectResultEventArgs(List<ErrorMessage> previousErrorMessages)
        {
            SetResultEventArgResult(LowLevelError, Result.Abort);
            var hidden = IsHiddenError(previousErrorMessages);
            var highLevelError = CreateHighLevelError(hidden);
            // This method is only reached after IsSearchedHighLevelError matched, so the cast
            // succeeds there; the null check matters only if it were reached some other way.
            var eventArgs = LowLevelError.EventArgs as DaltelixErrorEventArgs;
            if (eventArgs != null)
            {
                // The event's Source is stored as Application, and Action is copied under the same
                // name.
                highLevelError.Application = eventArgs.Source;
                highLevelError.Action = eventArgs.Action;
            }
            var detectResultEventArgs = CreateResult(highLevelError);
            return detectResultEventArgs;
        }
    }
}
