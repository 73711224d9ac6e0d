/*
 * Matches a low-level error whose DaltelixErrorEventArgs carries ConditionEvaluationFailed and
 * reports it as a MissingPrerequisitesHighLevelError. DetectError returns false with a null out
 * argument for anything else. On a match, CreateDetectResultEventArgs passes Result.Abort to
 * SetResultEventArgResult, asks IsHiddenError about the earlier messages for the Hidden flag, and
 * wraps the error with CreateResult.
 */
namespace InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.HighLevelDetectors
{
    using System.Collections.Generic;

    using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;


    using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.Events;
    using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.LowLevelErrors;
    using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.HighLevelErrors;
    using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.Message;

    /// <summary>
    /// Maps the DaltelixErrors value ConditionEvaluationFailed to a missing-prerequisites error that
    /// aborts the action.
    /// </summary>
    public class MissingPrerequisitesDetector : HighLevelDetector
    {
        private MissingPrerequisitesHighLevelError CreateHighLevelError(bool hidden)
        {
            return new MissingPrerequisitesHighLevelError()
                {
                    Hidden = hidden,
                };
        }

        public override bool DetectError(List<ErrorMessage> previousErrorMessages, out DetectResultEventArgs detectResultEventArgs)
        {
            // Set before the check so that the out argument is null on the false path.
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
            // The as cast gives null for any other event-argument type, and the null test stops
            // evaluation before DaltelixError is read.
            if (eventArgs != null && eventArgs.DaltelixError == DaltelixErrors.ConditionEvaluationFailed)
            {
                detected = true;
            }
            return detected;
        }

        private DetectResultEventArgs CreateDetectResultEventArgs(List<ErrorMessage> previousErrorMessages)
        {
            // Abort is requested before the high-level error is built, so it is set on every match
            // whether or not the error ends up hidden.
            SetResultEventArgResult(LowLevelError, Result.Abort);
            var hidden = IsHiddenError(previousErrorMessages);
            var highLevelError = CreateHighLevelError(hidden);
            var detectResultEventArgs = CreateResult(highLevelError);
            return detectResultEventArgs;
        }
    }
}
