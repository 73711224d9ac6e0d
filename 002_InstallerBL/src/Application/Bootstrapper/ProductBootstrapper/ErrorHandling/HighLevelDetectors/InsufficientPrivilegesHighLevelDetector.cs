/*
 * Matches the current low-level error against a set of installer codes and two event-args cases.
 * On any match it writes Abort into the engine event and returns an
 * InsufficientPrivilegesHighLevelError, whose Hidden flag comes from the earlier messages via the
 * base IsHiddenError.
 */
using System.Collections.Generic;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.Events;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.HighLevelErrors;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.LowLevelErrors.Errors;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.Message;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

namespace InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.HighLevelDetectors
{
    /// <summary>
    /// Classifies permission failures from a fixed list of Windows Installer codes, an
    /// access-denied status, or the DALTELIX privileges error.
    /// </summary>
    public class InsufficientPrivilegesHighLevelDetector : HighLevelDetector
    {
        private InsufficientPrivilegesHighLevelError CreateHighLevelError(bool hidden)
        {
            return new InsufficientPrivilegesHighLevelError {Hidden = hidden};
        }

        /// <summary>
        /// Returns false with a null out value when nothing matches; the Abort result is written
        /// only on a match.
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
            // Only WindowsInstallerResultLowLevelError is inspected by this switch. Other
            // low-level error types fall through to the event-args checks below.
            switch (LowLevelError)
            {
                case WindowsInstallerResultLowLevelError windowsInstallerResultLowLevelError:

                {
                    switch (windowsInstallerResultLowLevelError.ErrorCode)
                    {
                        // Any code in this list sets result. A code outside it, such as 1304,
                        // leaves it false for the checks below.
                        case 1303:
                        case 1321:
                        case 1730:
                        case 1806:
                        case 1907:
                        case 1908:
                        case 1914:
                        case 1920:
                        case 1921:
                        case 1922:
                        case 1923:
                        case 1924:
                        case 1925:
                        case 1926:
                        case 1939:
                        case 1944:
                        case 1945:
                            result = true;
                            break;
                    }

                    break;
                }
            }

            // These checks can only set result to true, never back to false. A match here counts
            // even when no installer code matched, and nothing here undoes an earlier match.
            if (LowLevelError.EventArgs != null)
            {
                if (LowLevelError.EventArgs is StatusEventArgs statusEventArgs)
                {
                    // Only this exact status value matches; any other status leaves result
                    // unchanged.
                    if (statusEventArgs.Status == -2147024891)
                    {
                        result = true;
                    }
                }
                else if (LowLevelError.EventArgs is DaltelixErrorEventArgs daltelixErrorEventArgs)
                {
                    // Only the InsufficientPrivileges value counts; other DALTELIX errors leave
                    // result as it was.
                    if (daltelixErrorEventArgs.DaltelixError == LowLevelErrors.DaltelixErrors.InsufficientPrivileges)
                    {
                        result = true;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Abort is written first, then Hidden is computed from the earlier messages and set on the
        /// new error.
        /// </summary>
        private DetectResultEventArgs CreateDetectResultEventArgs(List<ErrorMessage> previousErrorMessages)
        {
            SetResultEventArgResult(LowLevelError, Result.Abort);
            bool hidden = IsHiddenError(previousErrorMessages);
            InsufficientPrivilegesHighLevelError highLevelError = CreateHighLevelError(hidden);
            return CreateResult(highLevelError);
        }
    }
}
