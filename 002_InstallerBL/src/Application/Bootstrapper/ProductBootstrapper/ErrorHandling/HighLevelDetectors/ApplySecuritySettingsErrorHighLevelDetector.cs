/*
 * Recognizes a low-level installer error whose MSI error code is 1609 and turns it into an
 * ApplySecuritySettingsHighLevelError. DetectError first clears its out argument, then tests the
 * code. Only on a match does it mark the low-level error with Result.Abort and wrap the new
 * high-level error through the base CreateResult.
 */
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.HighLevelErrors;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using System.Collections.Generic;

namespace InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.HighLevelDetectors
{
    public class ApplySecuritySettingsErrorHighLevelDetector : HighLevelDetector
    {
        private ApplySecuritySettingsHighLevelError CreateHighLevelError(bool hidden)
        {
            var e = new ApplySecuritySettingsHighLevelError() { Hidden = hidden };

            return e;
        }

        public override bool DetectError(List<Message.ErrorMessage> previousErrorMessages, out DetectResultEventArgs detectResultEventArgs)
        {
            detectResultEventArgs = null;

            var e = IsSearchedHighLevelError();
            if (e)
                detectResultEventArgs = CreateDetectResultEventArgs(previousErrorMessages);

            return e;
        }

        private bool IsSearchedHighLevelError()
        {
            var e = false;

            // A low-level error with no findable MSI error code never matches, so
            // detectResultEventArgs stays null.
            if (FindMsiErrorCode(LowLevelError, out uint msiErrorCode))
            {
                if (msiErrorCode == 1609)
                    e = true;
            }

            return e;
        }

        private DetectResultEventArgs CreateDetectResultEventArgs(List<Message.ErrorMessage> previousErrorMessages)
        {
            // The abort result is set only for matched errors, and before the hidden check and the
            // result wrapping.
            SetResultEventArgResult(LowLevelError, Result.Abort);

            var hidden = IsHiddenError(previousErrorMessages);
            var highLevelError = CreateHighLevelError(hidden);
            var result = CreateResult(highLevelError);

            return result;
        }
    }
}
