/*
 * Decides whether a low-level installer error means the install location path is too long and, if
 * so, builds an InstallLocationPathTooLongHighLevelError wrapped through CreateResult. The check
 * looks at Windows Installer result codes first and the DALTELIX event arguments last. It returns
 * the combined flag and a cancel value to DetectError. A match then sets Result.Abort on the
 * low-level error and takes the hidden flag from the earlier error messages before the high-level
 * error is built.
 */
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.Events;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.HighLevelErrors;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.LowLevelErrors;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.LowLevelErrors.Errors;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using System.Collections.Generic;

namespace InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.HighLevelDetectors
{
    /// <summary>
    /// Catches a too-long install location from Windows Installer codes 1320 and 1322, from code
    /// 2330 with a long path, or from an DALTELIX error.
    /// </summary>
    public class InstallLocationPathTooLongHighLevelDetector : HighLevelDetector
    {
        private InstallLocationPathTooLongHighLevelError CreateHighLevelError(bool hidden, bool cancel)
        {
            var e = new InstallLocationPathTooLongHighLevelError(cancel) { Hidden = hidden };

            return e;
        }

        /// <summary>
        /// detectResultEventArgs is null whenever this returns false.
        /// </summary>
        public override bool DetectError(List<Message.ErrorMessage> previousErrorMessages, out DetectResultEventArgs detectResultEventArgs)
        {
            detectResultEventArgs = null;

            var e = IsSearchedHighLevelError(out bool cancel);
            if (e)
                detectResultEventArgs = CreateDetectResultEventArgs(previousErrorMessages, cancel);

            return e;
        }

        private bool IsSearchedHighLevelError(out bool cancel)
        {
            var e = false;

            // Cancel defaults to true; only the DALTELIX path-too-long case sets it to false.
            cancel = true;

            switch (LowLevelError)
            {
                case WindowsInstallerResultLowLevelError windowsInstallerResultLowLevelError:
                    switch (windowsInstallerResultLowLevelError.ErrorCode)
                    {
                        case 1320:
                        case 1322:
                            e = true;

                            break;

                        // Here the flag is assigned rather than only set to true, so a 2330 with a
                        // short path yields false. For example, a found path that
                        // IsInstallationLocationPathTooLong rejects leaves e false, and that error
                        // is then matched by FileSystemErrorHighLevelDetector instead.
                        case 2330:
                            if (FindError2330Path(LowLevelError, out string path))
                                e = IsInstallationLocationPathTooLong(path);

                            break;
                    }

                    break;
            }

            // This runs after the switch, so an DALTELIX path error always wins and also clears cancel.
            if (LowLevelError.EventArgs is DaltelixErrorEventArgs daltelixErrorEventArgs)
            {
                if (daltelixErrorEventArgs.DaltelixError == DaltelixErrors.InstallationTargetPathTooLong)
                {
                    cancel = false;
                    e = true;
                }
            }

            return e;
        }

        private DetectResultEventArgs CreateDetectResultEventArgs(List<Message.ErrorMessage> previousErrorMessages, bool cancel)
        {
            // The cancel value chosen during detection reaches the high-level error unchanged, so
            // only the DALTELIX case produces an error built with cancel false.
            SetResultEventArgResult(LowLevelError, Result.Abort);

            var hidden = IsHiddenError(previousErrorMessages);
            var highLevelError = CreateHighLevelError(hidden, cancel);
            var result = CreateResult(highLevelError);

            return result;
        }
    }
}
