/*
 * Turns missing or unreachable files into a FileNotAvailableHighLevelError. A Windows Installer
 * result with code 1316, 1318 or 1319 matches at once. Otherwise cache or apply completion event
 * args with status 0x80072ee7 match. Only the cache-acquire case adds detail: the download source
 * of the first earlier source-resolution message, shortened by UrlHelper. On a match, the result
 * is marked as Error, the hidden flag is read from the earlier messages, and the error is wrapped
 * through CreateResult. Every other match carries an empty detail.
 */
using System;
using System.Collections.Generic;
using System.Text;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.HighLevelErrors;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.LowLevelErrors.Errors;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.Message;
using InstallerNetLib.Helpers;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

namespace InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.HighLevelDetectors
{
    public class FileNotAvailableHighLevelDetector : HighLevelDetector
    {
        private FileNotAvailableHighLevelError CreateHighLevelError(bool hidden, string detailMessage)
        {
            return new FileNotAvailableHighLevelError
            {
                Hidden = hidden,
                DetailInformation = detailMessage
            };
        }

        public override bool DetectError(List<ErrorMessage> previousErrorMessages, out DetectResultEventArgs detectResultEventArgs)
        {
            detectResultEventArgs = null;

            bool isHandled = IsSearchedHighLevelError(previousErrorMessages, out string detailMessage);

            if (isHandled)
            {
                detectResultEventArgs = CreateDetectResultEventArgs(previousErrorMessages, detailMessage);
            }

            return isHandled;
        }

        private bool IsSearchedHighLevelError(List<ErrorMessage> previousErrorMessages, out string detailMessage)
        {
            bool isHandled = false;

            detailMessage = string.Empty;

            if (LowLevelError is WindowsInstallerResultLowLevelError windowsInstallerResultLowLevelError)

            {
                // A code match here sets isHandled but leaves the detail empty, and it skips the
                // event-args check below.
                if (windowsInstallerResultLowLevelError.ErrorCode == 1316 ||
                    windowsInstallerResultLowLevelError.ErrorCode == 1318 ||
                    windowsInstallerResultLowLevelError.ErrorCode == 1319)
                {
                    isHandled = true;
                }
            }

            // LowLevelError is dereferenced here without a null check, so it must be set before
            // DetectError is called.
            if (!isHandled && LowLevelError.EventArgs != null)
            {
                switch (LowLevelError.EventArgs)
                {
                    // The hex literal exceeds int.MaxValue, so unchecked is needed to compare it
                    // with the signed Status; the same bit pattern becomes a negative int.
                    case CacheAcquireCompleteEventArgs cacheAcquireCompleteEventArgs when cacheAcquireCompleteEventArgs.Status == unchecked((int)0x80072ee7):
                        detailMessage = ExtractDetailInformation(previousErrorMessages);
                        isHandled = true;
                        break;
                    // These three stacked cases share one body, so for them the detail stays
                    // empty; only cache acquisition looks for a URL.
                    case CachePackageCompleteEventArgs cachePackageCompleteEventArgs when  cachePackageCompleteEventArgs.Status == unchecked((int)0x80072ee7):
                    case CacheCompleteEventArgs cacheCompleteEventArgs when cacheCompleteEventArgs.Status == unchecked((int)0x80072ee7):
                    case ApplyCompleteEventArgs applyCompleteEventArgs when applyCompleteEventArgs.Status == unchecked((int)0x80072ee7):
                        isHandled = true;
                        break;
                }
            }

            return isHandled;
        }

        private DetectResultEventArgs CreateDetectResultEventArgs(
            List<ErrorMessage> previousErrorMessages, 
            string detailMessage)
        {
            SetResultEventArgResult(LowLevelError, Result.Error);
            bool isHidden = IsHiddenError(previousErrorMessages);
            FileNotAvailableHighLevelError fileNotAvailableHighLevelError = CreateHighLevelError(isHidden, detailMessage);

            return CreateResult(fileNotAvailableHighLevelError);
        }

        /// <summary>
        /// Scans the earlier messages in list order and stops at the first one whose original event
        /// args resolve a source. A null list or no match gives an empty string.
        /// </summary>
        private string ExtractDetailInformation(List<ErrorMessage> previousErrorMessages)
        {
            StringBuilder detailBuilder = new StringBuilder();
            UrlHelper urlHelper = new UrlHelper();

            if (previousErrorMessages != null)
            {
                foreach (ErrorMessage errorMessage in previousErrorMessages)
                {
                    EventArgs eventArgs = errorMessage.FindOriginalEventArgs();

                    if (eventArgs is ResolveSourceEventArgs resolveSourceEventArgs)
                    {
                        // The text starts with a line break so the URL shows on its own line under
                        // the error text; only the reduced form of DownloadSource is shown.
                        detailBuilder.Append(Environment.NewLine + "URL = " + urlHelper.ReduceUrl(resolveSourceEventArgs.DownloadSource));
                        break;
                    }
                }
            }

            return detailBuilder.ToString();
        }

    }
}
