/*
 * Flags a low-level error as installation-not-permitted in two cases: its Windows Installer result
 * code is 1718 or one of 1931 to 1934, or its MSI error code is 1625, 1643 or 1644. The two checks
 * run one after the other and each can only set the flag, so a hit in either is enough. A match
 * marks the low-level error with Result.Abort, computes the hidden flag from the earlier messages
 * and wraps an InstallationNotPermittedHighLevelError through CreateResult.
 */
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.HighLevelErrors;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.LowLevelErrors.Errors;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using System.Collections.Generic;

namespace InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.HighLevelDetectors
{
    public class InstallationNotPermittedHighLevelDetector : HighLevelDetector
    {
        private InstallationNotPermittedHighLevelError CreateHighLevelError(bool hidden)
        {
            var e = new InstallationNotPermittedHighLevelError() {Hidden = hidden};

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

            // Only WindowsInstallerResultLowLevelError instances are tested here; any other type
            // passes on with the flag still false.
            switch (LowLevelError)
            {
                case WindowsInstallerResultLowLevelError windowsInstallerResultLowLevelError:
                    switch (windowsInstallerResultLowLevelError.ErrorCode)
                    {
                        case 1718:
                        case 1931:
                        case 1932:
                        case 1933:
                        case 1934:
                            e = true;

                            break;
                    }

                    break;
            }

            // This MSI lookup runs for every low-level error type, not only MSI result errors,
            // unlike the 1632 check in FileSystemErrorHighLevelDetector.
            if (FindMsiErrorCode(LowLevelError, out uint msiErrorCode))
                switch (msiErrorCode)
                {
                    case 1625:
                    case 1643:
                    case 1644:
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
