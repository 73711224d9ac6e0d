/*
 * Classifies a low-level installer error as a file-system failure using three independent checks.
 * The first looks for a DALTELIX LayoutError in the event arguments. The second looks for a
 * Windows Installer result code from a fixed list, where 2330 counts only when its path is not too
 * long. The third looks for MSI error code 1632 on an MSI result error. Each check can only set
 * the match flag, so any one of them is enough. On a match the low-level error is given
 * Result.Abort, the hidden flag is taken from the earlier error messages, and a
 * FileSystemErrorHighLevelError is built and wrapped as the result.
 */
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.Events;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.HighLevelErrors;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.LowLevelErrors;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.LowLevelErrors.Errors;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using System.Collections.Generic;

namespace InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.HighLevelDetectors
{
    public class FileSystemErrorHighLevelDetector : HighLevelDetector
    {
        private FileSystemErrorHighLevelError CreateHighLevelError(bool hidden, bool cancel)
        {
            var e = new FileSystemErrorHighLevelError(cancel) { Hidden = hidden };

            return e;
        }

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

            // Nothing in this method changes cancel, so every error this detector builds carries
            // cancel set to true.
            cancel = true;

            if (LowLevelError.EventArgs is DaltelixErrorEventArgs daltelixErrorEventArgs)
            {
                if (daltelixErrorEventArgs.DaltelixError == DaltelixErrors.LayoutError)
                {
                    e = true;
                }
            }

            // Only a WindowsInstallerResultLowLevelError enters this switch; any other low-level
            // error type goes straight to the MSI check with the flag as the DALTELIX check left
            // it.
            switch (LowLevelError)
            {
                case WindowsInstallerResultLowLevelError windowsInstallerResultLowLevelError:
                    switch (windowsInstallerResultLowLevelError.ErrorCode)
                    {
                        case 1101:
                        case 1302:
                        case 1304:
                        case 1305:
                        case 1309:
                        case 1310:
                        case 1317:
                        case 1331:
                        case 1332:
                        case 1333:
                        case 1606:
                        case 2104:
                        case 2318:
                        case 2320:
                        case 2321:
                        case 2324:
                        case 2325:
                        case 2327:
                        case 2328:
                        case 2329:
                        case 2332:
                        case 2333:
                        case 2336:
                        case 2337:
                        case 2338:
                        case 2339:
                        case 2340:
                        case 2341:
                        case 2342:
                        case 2348:
                        case 2363:
                        case 2379:
                        case 2380:
                        case 2911:
                            e = true;

                            break;

                        // Code 2330 is split with InstallLocationPathTooLongHighLevelDetector: a
                        // found path that is not too long matches here and a too-long one matches
                        // there. If no path is found, neither detector matches on this code.
                        case 2330:
                            if (FindError2330Path(LowLevelError, out string path))
                                if (!IsInstallationLocationPathTooLong(path))
                                    e = true;

                            break;
                    }

                    break;
            }

            // Unlike the Windows Installer codes above, 1632 is read through FindMsiErrorCode and
            // only counts when the low-level error is an MsiResultLowLevelError.
            if (LowLevelError is MsiResultLowLevelError msiResultLowLevelError)
                if (FindMsiErrorCode(LowLevelError, out uint msiErrorCode))
                {
                    switch (msiErrorCode)
                    {
                        case 1632: 
                            e = true;

                            break;
                    }
                }

            return e;
        }

        private DetectResultEventArgs CreateDetectResultEventArgs(List<Message.ErrorMessage> previousErrorMessages, bool cancel)
        {
            SetResultEventArgResult(LowLevelError, Result.Abort);

            var hidden = IsHiddenError(previousErrorMessages);
            var highLevelError = CreateHighLevelError(hidden, cancel);
            var result = CreateResult(highLevelError);

            return result;   
        }
    }
}
