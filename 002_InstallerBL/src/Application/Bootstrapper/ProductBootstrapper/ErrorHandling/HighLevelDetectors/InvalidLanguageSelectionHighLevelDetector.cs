/*
 * Turns a DaltelixErrorEventArgs carrying InvalidLanguageSelection into an
 * InvalidLanguageSelectionHighLevelError whose constructor receives a cancel flag.
 * IsSearchedHighLevelError both decides the match and produces that flag, and DetectError passes
 * the flag on only when matched. CreateDetectResultEventArgs then sets Result.Abort on the
 * low-level error, takes Hidden from IsHiddenError and wraps the error with CreateResult.
 */
namespace InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.HighLevelDetectors
{
    using System.Collections.Generic;

    using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;


    using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.Events;
    using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.LowLevelErrors;
    using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.HighLevelErrors;
    using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.Message;

    public class InvalidLanguageSelectionHighLevelDetector : HighLevelDetector
    {
        private InvalidLanguageSelectionHighLevelError CreateHighLevelError(bool hidden, bool cancel)
        {
            return new InvalidLanguageSelectionHighLevelError(cancel)
                {
                    Hidden = hidden
                };
        }

        public override bool DetectError(List<ErrorMessage> previousErrorMessages, out DetectResultEventArgs detectResultEventArgs)
        {
            detectResultEventArgs = null;
            bool cancel;
            var detectedHighLevelError = IsSearchedHighLevelError(out cancel);
            if (detectedHighLevelError)
            {
                detectResultEventArgs = CreateDetectResultEventArgs(previousErrorMessages, cancel);
            }
            return detectedHighLevelError;
        }

        private bool IsSearchedHighLevelError(out bool cancel)
        {
            var detected = false;
            // cancel starts true and is cleared only on a match, so every detected error reaches
            // the constructor with cancel false; the true value appears only on the unmatched
            // path, where DetectError discards it.
            cancel = true;
            // Errors raised with any other event-argument type give null here and are not matched.
            var eventArgs = LowLevelError.EventArgs as DaltelixErrorEventArgs;
            if (eventArgs != null && eventArgs.DaltelixError == DaltelixErrors.InvalidLanguageSelection)
            {
                cancel = false;
                detected = true;
            }
            return detected;
        }

        private DetectResultEventArgs CreateDetectResultEventArgs(List<ErrorMessage> previousErrorMessages, bool cancel)
        {
            SetResultEventArgResult(LowLevelError, Result.Abort);
            var hidden = IsHiddenError(previousErrorMessages);
            var highLevelError = CreateHighLevelError(hidden, cancel);
            var detectResultEventArgs = CreateResult(highLevelError);
            return detectResultEventArgs;
        }
    }
}
