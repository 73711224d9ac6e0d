/*
 * Decides whether the current low-level error means the target lacks disk space. If so, it writes
 * Abort into the engine event and returns an OutOfDiskSpaceHighLevelError.
 * IsSearchedHighLevelError reports both the match and a cancel flag, which is passed straight into
 * the error's constructor. The Hidden flag comes from the earlier messages through the base
 * IsHiddenError.
 */
using System.Collections.Generic;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.Events;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.HighLevelErrors;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.LowLevelErrors;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.LowLevelErrors.Errors;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.Message;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

namespace InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.HighLevelDetectors
{
    /// <summary>
    /// Classifies low disk space. Engine-side Windows Installer failures cancel; the DALTELIX
    /// out-of-space error does not.
    /// </summary>
    public class InsufficientDiskSpaceHighLevelDetector : HighLevelDetector
    {
        private OutOfDiskSpaceHighLevelError CreateHighLevelError(bool hidden, bool cancel)
        {
            return new OutOfDiskSpaceHighLevelError(cancel) {Hidden = hidden};
        }

        /// <summary>
        /// On no match the out value stays null and no Result is written to the event.
        /// </summary>
        public override bool DetectError(List<ErrorMessage> previousErrorMessages,
            out DetectResultEventArgs detectResultEventArgs)
        {
            detectResultEventArgs = null;
            bool found = IsSearchedHighLevelError(out bool cancel);
            if (found)
            {
                detectResultEventArgs = CreateDetectResultEventArgs(previousErrorMessages, cancel);
            }

            return found;
        }

        private bool IsSearchedHighLevelError(out bool cancel)
        {
            bool result = false;
            // cancel starts true and only the DALTELIX branch below can clear it, so even a
            // non-matching error reports true.
            cancel = true;
            switch (LowLevelError)
            {
                case WindowsInstallerResultLowLevelError windowsInstallerResultLowLevelError:
                {
                    switch (windowsInstallerResultLowLevelError.ErrorCode)
                    {
                        // These three codes match unconditionally, with cancel left true.
                        case 1307:
                        case 1605:
                        case 1711:
                            result = true;
                            break;
                        // Code 1601 matches only when a target drive can be extracted from the
                        // event data and FileHelper reports it available. A missing drive or an
                        // unavailable one leaves result false.
                        case 1601:
                            if (GetDriveAvailability(out bool driveAvailable))
                            {
                                if (driveAvailable)
                                {
                                    result = true;
                                }
                            }

                            break;
                    }

                    break;
                }
            }

            // Checked after the switch so this DALTELIX error always wins and turns cancellation off.
            if (LowLevelError.EventArgs is DaltelixErrorEventArgs daltelixErrorEventArgs)
            {
                if (daltelixErrorEventArgs.DaltelixError == DaltelixErrors.InstallationTargetDriverOutOfDiskSpace)
                {
                    cancel = false;
                    result = true;
                }
            }

            return result;
        }

        /// <summary>
        /// Abort is written before the error object is built, and cancel passes unchanged to the
        /// OutOfDiskSpaceHighLevelError constructor.
        /// </summary>
        private DetectResultEventArgs CreateDetectResultEventArgs(List<ErrorMessage> previousErrorMessages,
            bool cancel)
        {
            SetResultEventArgResult(LowLevelError, Result.Abort);
            bool hidden = IsHiddenError(previousErrorMessages);
            OutOfDiskSpaceHighLevelError highLevelError = CreateHighLevelError(hidden, cancel);
            return CreateResult(highLevelError);
        }
    }
}
