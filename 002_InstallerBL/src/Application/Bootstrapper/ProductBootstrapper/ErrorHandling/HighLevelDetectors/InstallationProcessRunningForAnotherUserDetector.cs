/*
 * Detects code 1503, which is read in one of two ways depending on the low-level error type. For
 * an MsiResultLowLevelError it goes through FindMsiErrorCode. For a
 * WindowsInstallerResultLowLevelError it uses the full 32-bit event code with its upper half
 * masked off. Other types never match. On a match the low-level error gets Result.Abort, the
 * hidden flag comes from the earlier messages, and an
 * InstallationProcessRunningForAnotherUserHighLevelError is wrapped through CreateResult.
 */
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.HighLevelErrors;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.LowLevelErrors.Errors;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using System.Collections.Generic;
namespace InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.HighLevelDetectors
{
    public class InstallationProcessRunningForAnotherUserDetector : HighLevelDetector
    {
        private InstallationProcessRunningForAnotherUserHighLevelError CreateHighLevelError(bool hidden)
        {
            var e = new InstallationProcessRunningForAnotherUserHighLevelError() { Hidden = hidden };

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

            switch (LowLevelError)
            {
                // An MSI result error without a findable MSI code leaves the flag false.
                case MsiResultLowLevelError msiResultLowLevelError:
                    if (FindMsiErrorCode(LowLevelError, out uint msiErrorCode))
                    {
                        switch (msiErrorCode)
                        {
                            case 1503: 
                                e = true;

                                break;
                        }
                    }

                    break;

                case WindowsInstallerResultLowLevelError windowsInstallerResultLowLevelError:
                    // Reads the full 32-bit event code rather than the ErrorCode property the
                    // other detectors switch on; if none is found the flag stays false.
                    if (FindFullEventUint32ErrorCode(LowLevelError, out uint wiErrorCode))
                    {
                        // For example, an event code of 0x800705DF becomes 0x05DF, which is 1503
                        // and matches whatever the upper 16 bits held.
                        wiErrorCode &= 0xFFFF; // Only the last 16 bits of the error code are retained.
                        switch (wiErrorCode)
                        {
                            case 1503:
                                e = true;

                                break;
                        }
                    }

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
