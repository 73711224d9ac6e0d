/*
 * Reports a DaltelixErrorEventArgs carrying InstalledProductBootstrapperNotUpgradable as a
 * PreviousInstallationDetectedHighLevelError. IsSearchedHighLevelError is the only test. For any
 * other error, DetectError leaves the out argument null and returns false. On a match,
 * CreateDetectResultEventArgs passes Result.Abort to SetResultEventArgResult, takes Hidden from
 * IsHiddenError over the earlier messages, and wraps the error with CreateResult.
 */
namespace InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.HighLevelDetectors
{
    using System.Collections.Generic;

    using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

    using InstallerBL.Properties;


    using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.Events;
    using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.LowLevelErrors;
    using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.HighLevelErrors;
    using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.Message;

    public class PreviousInstallationDetectedHighLevelDetector : HighLevelDetector
    {
        /// <summary>
        /// Hidden is the only property this detector sets on the new error.
        /// </summary>
        private PreviousInstallationDetectedHighLevelError CreateHighLevelError(bool hidden)
        {
            return new PreviousInstallationDetectedHighLevelError()
                {
                    Hidden = hidden
                };
        }

        public override bool DetectError(List<ErrorMessage> previousErrorMessages, out DetectResultEventArgs detectResultEventArgs)
        {
            // Assigned up front so the out argument is null whenever no match is made.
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
            // The 'as' cast yields null for errors not raised as DaltelixErrorEventArgs, and those are
            // not matched here.
            if (eventArgs != null && eventArgs.DaltelixError == DaltelixErrors.InstalledProductBootstrapperNotUpgradable)
            {
                detected = true;
            }
            return detected;
        }

        private DetectResultEventArgs CreateDetectResultEventArgs(List<ErrorMessage> previousErrorMessages)
        {
            // Abort is requested before the Hidden flag is computed, so it is requested whether or
            // not the error ends up hidden.
            SetResultEventArgResult(LowLevelError, Result.Abort);
            var hidden = IsHiddenError(previousErrorMessages);
            var highLevelError = CreateHighLevelError(hidden);
            var detectResultEventArgs = CreateResult(highLevelError);
            return detectResultEventArgs;
        }
    }
}
