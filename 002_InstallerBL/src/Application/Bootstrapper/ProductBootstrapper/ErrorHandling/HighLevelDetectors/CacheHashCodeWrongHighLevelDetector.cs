/*
 * Recognises a cache verification failure. When the current low-level error carries
 * CacheVerifyCompleteEventArgs whose Status equals one fixed value, DetectError writes Abort into
 * that event and builds a CacheHashCodeWrongHighLevelError that offers only the OK option. The
 * error is hidden when the first earlier message with a real high-level error was answered with
 * Ok, as decided by the base IsHiddenError. ExtractDetailInformation can pull a package label out
 * of the earlier messages and works independently of detection.
 */
using System;
using System.Collections.Generic;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.HighLevelErrors;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.LowLevelErrors;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.Message;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

namespace InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.HighLevelDetectors
{
    public class CacheHashCodeWrongHighLevelDetector : HighLevelDetector
    {
        private CacheHashCodeWrongHighLevelError CreateHighLevelError(bool hidden, EOptions options)
        {
            return new CacheHashCodeWrongHighLevelError(options, hidden);
        }

        /// <summary>
        /// Returns false and leaves detectResultEventArgs null when the status does not match. The
        /// out value is built, and Abort written to the event, only on a match.
        /// </summary>
        public override bool DetectError(List<ErrorMessage> previousErrorMessages,
            out DetectResultEventArgs detectResultEventArgs)
        {
            detectResultEventArgs = null;
            bool found = IsSearchedHighLevelError(previousErrorMessages, LowLevelError);
            if (found)
            {
                detectResultEventArgs = CreateDetectResultEventArgs(previousErrorMessages);
            }

            return found;
        }

        private bool IsSearchedHighLevelError(List<ErrorMessage> previousErrorMessages, LowLevelError lowLevelError)
        {
            bool result = false;
            if (LowLevelError.EventArgs != null)
            {
                if (LowLevelError.EventArgs is CacheVerifyCompleteEventArgs cacheVerifyCompleteEventArgs)
                {
                    // Only this exact status counts; any other verify status, including success,
                    // returns false.
                    if (cacheVerifyCompleteEventArgs.Status == -2146889721)
                    {
                        result = true;
                    }
                }
            }

            return result;
        }

        private DetectResultEventArgs CreateDetectResultEventArgs(List<ErrorMessage> previousErrorMessages)
        {
            // Writes Abort into the event's Result when its args support one; other args are left
            // unchanged.
            SetResultEventArgResult(LowLevelError, Result.Abort);
            bool hidden = IsHiddenError(previousErrorMessages);
            CacheHashCodeWrongHighLevelError highLevelError = CreateHighLevelError(hidden, EOptions.OK);
            return CreateResult(highLevelError);
        }

        /// <summary>
        /// Scans the earlier messages in order and stops at the first whose original event args are
        /// CacheVerifyCompleteEventArgs. For PackageId MyPkg it returns "Package = MyPkg"; a null
        /// list or no such message yields an empty string.
        /// </summary>
        private string ExtractDetailInformation(List<ErrorMessage> previousErrorMessages)
        {
            string packageString = string.Empty;

            if (previousErrorMessages != null)
            {
                foreach (ErrorMessage previousErrorMessage in previousErrorMessages)
                {
                    EventArgs originalEventArgs = previousErrorMessage.FindOriginalEventArgs();
                    if (originalEventArgs != null)
                    {
                        if (originalEventArgs is CacheVerifyCompleteEventArgs cacheVerifyCompleteEventArgs)
                        {
                            packageString = GetPackageString(cacheVerifyCompleteEventArgs);
                            break;
                        }
                    }
                }
            }

            return packageString;
        }

        private string GetPackageString(CacheVerifyCompleteEventArgs cacheVerifyCompleteEventArgs)
        {
            return $"Package = {cacheVerifyCompleteEventArgs.PackageId}";
        }
    }
}
