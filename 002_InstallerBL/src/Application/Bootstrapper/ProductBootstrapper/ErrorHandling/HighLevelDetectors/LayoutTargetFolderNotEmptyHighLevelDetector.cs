/*
 * Turns a DALTELIX TargetDirectoryAlreadyContainEntries error into a
 * LayoutTargetFolderNotEmptyHighLevelError and ignores Windows Installer and MSI codes entirely.
 * DetectError clears its out argument, runs the check, and builds the result only on a match. In
 * that case the low-level error receives Result.Abort, the hidden flag is taken from the earlier
 * error messages, and the new high-level error is wrapped by CreateResult.
 */
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.Events;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.HighLevelErrors;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.LowLevelErrors;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using System.Collections.Generic;

namespace InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.HighLevelDetectors
{
    /// <summary>
    /// Matches only an DALTELIX error reporting that the layout target directory already holds entries.
    /// </summary>
    public class LayoutTargetFolderNotEmptyHighLevelDetector : HighLevelDetector
    {
        private LayoutTargetFolderNotEmptyHighLevelError CreateHighLevelError(bool hidden)
        {
            var e = new LayoutTargetFolderNotEmptyHighLevelError() { Hidden = hidden };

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

            // Errors whose event arguments are not DALTELIX errors never match here.
            if (LowLevelError.EventArgs is DaltelixErrorEventArgs daltelixErrorEventArgs)
            {
                // The DALTELIX values LayoutError and InstallationTargetPathTooLong are matched by
                // FileSystemErrorHighLevelDetector and InstallLocationPathTooLongHighLevelDetector
                // instead, so these three values each lead to a different high-level error.
                if (daltelixErrorEventArgs.DaltelixError == DaltelixErrors.TargetDirectoryAlreadyContainEntries)
                {
                    e = true;
                }
            }

            return e;
        }

        private DetectResultEventArgs CreateDetectResultEventArgs(List<Message.ErrorMessage> previousErrorMessages)
        {
            // The Abort result is set only after a match has been found, never for errors this
            // detector passes over.
            SetResultEventArgResult(LowLevelError, Result.Abort);

            var hidden = IsHiddenError(previousErrorMessages);
            var highLevelError = CreateHighLevelError(hidden);
            var result = CreateResult(highLevelError);

            return result;
        }
    }
}
