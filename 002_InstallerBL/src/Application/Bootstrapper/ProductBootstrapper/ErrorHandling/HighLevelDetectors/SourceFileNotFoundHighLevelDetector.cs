/*
 * Detects a missing source file in two stages. First it checks a fixed set of installer codes on a
 * WindowsInstallerResultLowLevelError. Only if none matched does it compare one fixed status value
 * on any of four cache or apply completion event types. A match writes Abort into the engine event
 * and yields a FileNotAvailableHighLevelError, hidden when the first earlier message with a real
 * high-level error was answered with Ok.
 */
using System.Collections.Generic;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.HighLevelErrors;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.LowLevelErrors.Errors;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.Message;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

namespace InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.HighLevelDetectors
{
    public class SourceFileNotFoundHighLevelDetector : HighLevelDetector
    {
        private FileNotAvailableHighLevelError CreateHighLevelError(bool hidden)
        {
            return new FileNotAvailableHighLevelError {Hidden = hidden};
        }

        /// <summary>
        /// detectResultEventArgs stays null unless a match is found, and the event's Result is only
        /// touched on a match.
        /// </summary>
        public override bool DetectError(List<ErrorMessage> previousErrorMessages,
            out DetectResultEventArgs detectResultEventArgs)
        {
            detectResultEventArgs = null;
            bool found = IsSearchedHighLevelError();
            if (found)
            {
                detectResultEventArgs = CreateDetectResultEventArgs(previousErrorMessages);
            }

            return found;
        }

        private bool IsSearchedHighLevelError()
        {
            bool result = false;
            // Only WindowsInstallerResultLowLevelError is inspected by this switch; any other
            // low-level error type goes straight to the status checks.
            switch (LowLevelError)
            {
                case WindowsInstallerResultLowLevelError windowsInstallerResultLowLevelError:
                {
                    // Codes 1308, 1311, 1334 and 1706 match. Every other code leaves result false
                    // and moves on to the status checks.
                    if (windowsInstallerResultLowLevelError.ErrorCode == 1308)
                    {
                        result = true;
                    }
                    else if (windowsInstallerResultLowLevelError.ErrorCode == 1311)
                    {
                        result = true;
                    }
                    else if (windowsInstallerResultLowLevelError.ErrorCode == 1334)
                    {
                        result = true;
                    }
                    else if (windowsInstallerResultLowLevelError.ErrorCode == 1706)
                    {
                        result = true;
                    }

                    break;
                }
            }

            // The status checks run only when no installer code matched, and they can only turn
            // result true.
            if (!result)
            {
                if (LowLevelError.EventArgs != null)
                {
                    // The event types are tried in this order and at most one branch runs. Each
                    // branch compares its Status with the same single value, so a status of 0 or
                    // any other value does not match.
                    if (LowLevelError.EventArgs is CacheAcquireCompleteEventArgs cacheAcquireCompleteEventArgs)
                    {
                        if (cacheAcquireCompleteEventArgs.Status == -2147024894)
                        {
                            result = true;
                        }
                    }
                    else if (LowLevelError.EventArgs is CachePackageCompleteEventArgs cachePackageCompleteEventArgs)
                    {
                        if (cachePackageCompleteEventArgs.Status == -2147024894)
                        {
                            result = true;
                        }
                    }
                    else if (LowLevelError.EventArgs is CacheCompleteEventArgs cacheCompleteEventArgs)
                    {
                        if (cacheCompleteEventArgs.Status == -2147024894)
                        {
                            result = true;
                        }
                    }
                    else if (LowLevelError.EventArgs is ApplyCompleteEventArgs applyCompleteEventArgs)
                    {
                        if (applyCompleteEventArgs.Status == -2147024894)
                        {
                            result = true;
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Writes Abort into the event when its args support a Result, then builds the error with
        /// the Hidden flag from the earlier messages.
        /// </summary>
        private DetectResultEventArgs CreateDetectResultEventArgs(List<ErrorMessage> previousErrorMessages)
        {
            SetResultEventArgResult(LowLevelError, Result.Abort);
            bool hidden = IsHiddenError(previousErrorMessages);
            FileNotAvailableHighLevelError highLevelError = CreateHighLevelError(hidden);
            return CreateResult(highLevelError);
        }
    }
}
