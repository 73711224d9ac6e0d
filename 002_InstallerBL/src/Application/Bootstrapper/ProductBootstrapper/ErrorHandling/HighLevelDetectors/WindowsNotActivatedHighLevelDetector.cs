/*
 * Maps a handful of full 32-bit event error codes to a WindowsNotActivatedHighLevelError, whatever
 * the low-level error type. When one matches, the low-level error gets Result.Abort, the hidden
 * flag is computed from the earlier messages, and the high-level error is wrapped through
 * CreateResult. Otherwise the out argument stays null.
 */
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.HighLevelErrors;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using System.Collections.Generic;

namespace InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.HighLevelDetectors
{
    public class WindowsNotActivatedHighLevelDetector : HighLevelDetector
    {
        private WindowsNotActivatedHighLevelError CreateHighLevelError(bool hidden)
        {
            var e = new WindowsNotActivatedHighLevelError() { Hidden = hidden };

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

            // Unlike InstallationProcessRunningForAnotherUserDetector, the code is compared
            // without masking, so all 32 bits must equal one of the listed values. A code that
            // shares only the low 16 bits, such as 0x0000FE21 against 0x8004FE21, does not match.
            if (FindFullEventUint32ErrorCode(LowLevelError, out uint eventErrorCode))
                switch (eventErrorCode)
                {
                    case 0x8004FE21:
                    case 0x800704CF:
                    case 0x803F7001:
                    case 0xC004F213:
                        e = true;

                        break;
                }

            return e;
        }

        private DetectResultEventArgs CreateDetectResultEventArgs(List<Message.ErrorMessage> previousErrorMessages)
        {
            SetResultEventArgResult(LowLevelError, Result.Abort);

            var hidden = IsHiddenError(previousErrorMessages);
            var highLevelError = CreateHighLevelError(hidden);
            var result = CreateResult(highLevelError);

            return result;
        }
    }
}
