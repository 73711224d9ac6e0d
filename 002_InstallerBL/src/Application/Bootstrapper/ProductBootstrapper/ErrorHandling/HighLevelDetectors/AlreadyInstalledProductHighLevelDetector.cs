/*
 * Recognises a low-level installer failure that this detector treats as the product already being
 * installed, and turns it into an AlreadyInstalledProductHighLevelError. DetectError first checks
 * the LowLevelError held by the HighLevelDetector base against one code for each of two result
 * types. Only on a match does it set the low-level result to Abort, ask the base whether the error
 * is hidden given the earlier messages, and wrap the new error through CreateResult.
 */
using System.Collections.Generic;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.HighLevelErrors;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.LowLevelErrors.Errors;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.Message;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

namespace InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.HighLevelDetectors
{
    public class AlreadyInstalledProductHighLevelDetector : HighLevelDetector
    {
        #region private constants

        /// <summary>
        /// Compared only against MsiResultLowLevelError codes, never against Windows Installer
        /// result codes.
        /// </summary>
        private const int MsiErrorAddProductBlocked = 1638;

        /// <summary>
        /// Compared only against WindowsInstallerResultLowLevelError codes.
        /// </summary>
        private const int WindowsInstallerErrorAddProductAlreadyExists = 1604;

        #endregion private constants

        #region private methods
        private AlreadyInstalledProductHighLevelError CreateHighLevelError(bool hidden)
        {
            return new AlreadyInstalledProductHighLevelError { Hidden = hidden };
        }

        #endregion private methods

            

        #region public methods

        public override bool DetectError(List<ErrorMessage> previousErrorMessages, out DetectResultEventArgs detectResultEventArgs)
        {
            // The out value stays null when nothing matches, so callers must test the return value
            // before reading it.
            detectResultEventArgs = null;
            bool detected = IsSearchedHighLevelError();
            if (detected)
            {
                detectResultEventArgs = CreateDetectResultEventArgs(previousErrorMessages);
            }
            return detected;
        }

        private bool IsSearchedHighLevelError()
        {
            bool res = false;
            // The MSI branch is tried first; because of the else, the Windows Installer check is
            // reached only when the error is not an MsiResultLowLevelError.
            if (!ReferenceEquals(LowLevelError as MsiResultLowLevelError, null))
            {
                if(((MsiResultLowLevelError)LowLevelError).ErrorCode == MsiErrorAddProductBlocked)
                {
                    res = true;
                }
            }
            else if (!ReferenceEquals(LowLevelError as WindowsInstallerResultLowLevelError, null))
            {
                if(((WindowsInstallerResultLowLevelError)LowLevelError).ErrorCode == WindowsInstallerErrorAddProductAlreadyExists)
                {
                    res = true;
                }
            }
            return res;
        }


        private DetectResultEventArgs CreateDetectResultEventArgs(List<ErrorMessage> previousErrorMessages)
        {
            // Abort is set before the hidden flag and the result are built, so every detected
            // error of this kind carries Abort.
            SetResultEventArgResult(LowLevelError, Result.Abort);
            bool hidden = IsHiddenError(previousErrorMessages);
            AlreadyInstalledProductHighLevelError highLevelError = CreateHighLevelError(hidden);

            return CreateResult(highLevelError);
        }
        #endregion public methods

    }
}
