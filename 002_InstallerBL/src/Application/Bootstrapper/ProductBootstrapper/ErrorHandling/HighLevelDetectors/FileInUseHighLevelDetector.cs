/*
 * Detects files or processes that block an installation package and reports them as a
 * FileInUseHighLevelError. Matching accepts either a Windows Installer result with one of five
 * codes, or a files-in-use event whose Files list starts with a numeric process id. Building the
 * result then splits. The event form produces a plain error with hidden set to true. The
 * result-code form must find, among the earlier error messages, a files-in-use event for the same
 * package and turn its Files list into processes. If none is found, DetectError returns false even
 * though matching succeeded, and by then the low-level result has already been set to Abort.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.HighLevelErrors;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.Helpers;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.LowLevelErrors.Errors;
using InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.Message;
using InstallerInterfacesNetLib.WindowsInstaller;
using InstallerNetLib.Logging;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using ErrorEventArgs = Microsoft.Tools.WindowsInstallerXml.Bootstrapper.ErrorEventArgs;

namespace InstallerBL.Application.Bootstrapper.ProductBootstrapper.ErrorHandling.HighLevelDetectors
{
    public class FileInUseHighLevelDetector : HighLevelDetector
    {

        #region private constants

        /// <summary>
        /// Files in a files-in-use event is read as consecutive pairs of a process id string
        /// followed by a process name, so 2 is the size of one pair.
        /// </summary>
        private const int ProcessInformationSetSize = 2;

        #endregion private constants

        #region private methods

        /// <summary>
        /// Used on the files-in-use event path, where no package conflict is attached and the error
        /// defaults to hidden.
        /// </summary>
        private FileInUseHighLevelError CreateHighLevelError(bool hidden = true)
        {
            return new FileInUseHighLevelError { Hidden = hidden };
        }

        /// <summary>
        /// Used when an earlier message supplied the processes that hold the package's files.
        /// </summary>
        private FileInUseHighLevelError CreateHighLevelError(bool hidden, PackageProcessConflict packageProcessConflict)
        {
            return new FileInUseHighLevelError { Hidden = hidden, PackageProcessConflict = packageProcessConflict };
        }

        #endregion private methods

        #region public methods

        public override bool DetectError(List<ErrorMessage> previousErrorMessages, out DetectResultEventArgs detectResultEventArgs)
        {
            detectResultEventArgs = null;
            bool detected = IsSearchedHighLevelError();
            if (detected)
            {
                // The matching result is replaced by whether a result could actually be built, so
                // a matched result code with no matching earlier files-in-use event is reported as
                // not detected.
                detected = CreateDetectResultEventArgs(previousErrorMessages, out detectResultEventArgs);
            }

            return detected;
        }

        private bool IsSearchedHighLevelError()
        {
            bool res = false;
            // Because of the else below, the files-in-use event test is reached only when the
            // low-level error is not a WindowsInstallerResultLowLevelError.
            if (!ReferenceEquals(LowLevelError as WindowsInstallerResultLowLevelError, null))
            {
                switch ((WindowsInstallerErrorCodes) ((WindowsInstallerResultLowLevelError) LowLevelError) .ErrorCode)
                {
                    case WindowsInstallerErrorCodes.FileInUse:
                    case WindowsInstallerErrorCodes.InstallFailure:
                    case WindowsInstallerErrorCodes.UserCancelled:
                    case WindowsInstallerErrorCodes.SourceAlreadyInUse:
                    case WindowsInstallerErrorCodes.InstallerSuspended:
                    {
                        res = true;
                        break;
                    }
                }
            }
            else if (IsNeededFileInUseEvent())
            {
                // Only the event path is logged here; matches on result codes are not.
                LogMessageExecuteFilesInUse(LowLevelError.EventArgs);

                res = true;
            }
            return res;
        }


        private bool IsNeededFileInUseEvent()
        {
            bool res = false;
            EventArgs eventArgs = LowLevelError.EventArgs;

            if (eventArgs != null && eventArgs is ExecuteFilesInUseEventArgs executeFilesInUseEventArgs)
            {
                IList<string> files = executeFilesInUseEventArgs.Files;

                // Requires at least one id/name pair and a non-empty first entry that parses as an
                // Int32. For example, Files = ["4321", "app.exe"] matches, while a first entry
                // holding a path fails TryParse and the event is ignored.
                if (files != null && files.Count >= ProcessInformationSetSize && !string.IsNullOrEmpty(files[0]))
                {
                    res = Int32.TryParse(files[0], out var _);
                }
            }

            return res;
        }

        private bool FindPackageId(out string packageId)
        {
            bool res = false;
            packageId = string.Empty;
            
            // Returns true whenever the result wraps an ErrorEventArgs, even if its PackageId is
            // null or empty.
            if (!ReferenceEquals(LowLevelError as WindowsInstallerResultLowLevelError, null) &&
                !ReferenceEquals(((WindowsInstallerResultLowLevelError) LowLevelError).EventArgs as ErrorEventArgs, null) )
            {
                packageId = (((WindowsInstallerResultLowLevelError) LowLevelError).EventArgs as ErrorEventArgs).PackageId;
                res = true;
            }
            return res;
        }


        private void FindFilePath(out string filePath)
        {
            filePath = string.Empty;

            if (!ReferenceEquals(LowLevelError as WindowsInstallerResultLowLevelError, null) &&
                !ReferenceEquals(((WindowsInstallerResultLowLevelError)LowLevelError).EventArgs as ErrorEventArgs, null))
            {
                var lowLevelError = (((WindowsInstallerResultLowLevelError) LowLevelError).EventArgs as ErrorEventArgs);
                // Data[1] is taken as the file path, so Data needs at least two entries; otherwise
                // the path stays empty.
                if (!ReferenceEquals(lowLevelError, null) && !ReferenceEquals(lowLevelError.Data, null) && lowLevelError.Data.Count > 1)
                {
                    filePath = lowLevelError.Data[1];
                }
            }
        }

        private bool FindPackageProcessConflict(List<ErrorMessage> previousErrorMessages, out PackageProcessConflict packageProcessConflict)
        {
            bool found = FindPackageId(out string packageId);
            FindFilePath(out string filePath);
            // Built up front so the out value is never null, even when the message list is null or
            // empty.
            packageProcessConflict = new PackageProcessConflict(packageId, filePath);

            if (!ReferenceEquals(previousErrorMessages, null))
            {
                foreach (var errorMessage in previousErrorMessages)
                {
                    if (!ReferenceEquals(errorMessage, null))
                    {
                        // Each call replaces both found and packageProcessConflict, so the
                        // FindPackageId result survives only when no non-null message is examined.
                        // After the loop, the out value belongs to the matching message, or to the
                        // last one examined if none matched.
                        found = FindPackageProcessConflict(errorMessage.FindOriginalEventArgs(), packageId,
                                                filePath, out packageProcessConflict);
                        if (found)
                        {
                            break;
                        }
                    }
                }
            }
            return found;
        }


        private bool FindPackageProcessConflict(EventArgs eventArgs, string packageId, string filePath, out PackageProcessConflict packageProcessConflict)
        {
            bool res = false;
            packageProcessConflict = new PackageProcessConflict(packageId, filePath);

            // Only a files-in-use event for the same package id, compared with string Equals, and
            // with a non-null Files list is searched.
            if(!ReferenceEquals(eventArgs as ExecuteFilesInUseEventArgs, null) &&
               ((ExecuteFilesInUseEventArgs) eventArgs).PackageId.Equals(packageId) &&
               !ReferenceEquals(((ExecuteFilesInUseEventArgs) eventArgs).Files, null))
            {

                // Steps through id/name pairs while a full pair remains. With 4 entries, i takes 0
                // and 2 and stops at 4 because 4 < 6; with 3 entries only i = 0 runs and the
                // trailing entry is ignored.
                for (int i = 0; ((ExecuteFilesInUseEventArgs) eventArgs).Files.Count >= (i + 2); i += 2)
                {

                    // A pair whose id does not parse is skipped, so res is true only if at least
                    // one process was added.
                    if(FindProcess((ExecuteFilesInUseEventArgs)eventArgs, i, out var process))
                    {
                        packageProcessConflict.AddProcess(process);
                        res = true;
                    }
                }

              }
            return res;
        }

        private bool FindProcess(ExecuteFilesInUseEventArgs executeFilesInUseEventArgs, int index, out Process process)
        {
            bool res = false;
            process = null;

            // Repeats the bounds and null checks so the method also holds for any index it is
            // given.
            if(!ReferenceEquals(executeFilesInUseEventArgs.Files, null) && 
               executeFilesInUseEventArgs.Files.Count >= (index + ProcessInformationSetSize) && 
               Int32.TryParse(executeFilesInUseEventArgs.Files[index], out var processId))
            {
                // The name entry is taken as it is, with no check for empty.
                string processName = executeFilesInUseEventArgs.Files[index + 1];
                process = new Process(processId, processName);
                res = true;
            }
            return res;
        }

        /// <summary>
        /// Writes the package id and every Files entry, each followed by ", " including the last
        /// one. An empty list is logged as "Files is null", the same as a null list.
        /// </summary>
        private void LogMessageExecuteFilesInUse(EventArgs eventArgs)
        {
            if (eventArgs is ExecuteFilesInUseEventArgs executeFilesInUseEventArgs)
            {
                StringBuilder sb = new StringBuilder();
                sb.Append("Package " + executeFilesInUseEventArgs.PackageId + ": ");
                if (executeFilesInUseEventArgs.Files != null && executeFilesInUseEventArgs.Files.Count > 0)
                {
                    foreach (var file in executeFilesInUseEventArgs.Files)
                    {
                        sb.Append(file + ", ");
                    }
                }
                else
                {
                    sb.Append("Files is null");
                }
                WixLogger.Info("FileInUseHighLevelDetector::IsSearchedHighLevelError", sb.ToString());
            }
        }


        private bool CreateDetectResultEventArgs(List<ErrorMessage> previousErrorMessages, out DetectResultEventArgs detectResultEventArgs)
        {
            bool res = false;
            detectResultEventArgs = null;

            // Set before the branch below, so the low-level result is Abort even when no conflict
            // is found and this method returns false.
            SetResultEventArgResult(LowLevelError, Result.Abort);

            // Re-runs the event test from matching to choose which kind of error to build.
            bool fileInUseEvent = IsNeededFileInUseEvent();

            FileInUseHighLevelError highLevelError = null;

            if (fileInUseEvent)
            {
                // Uses the default hidden value of true rather than asking IsHiddenError.
                highLevelError = CreateHighLevelError();
                res = true;
            }
            else
            {

                if (PrepareHighLevelError(previousErrorMessages, out var hidden, out var packageProcessConflict))
                {
                    highLevelError = CreateHighLevelError(hidden, packageProcessConflict);
                    res = true;
                }
            }

            if (res)
            {
                detectResultEventArgs = CreateResult(highLevelError);
            }

            return res;
        }

        private bool PrepareHighLevelError(List<ErrorMessage> previousErrorMessages, out bool hidden, out PackageProcessConflict packageProcessConflict)
        {
            hidden = false;
            // IsHiddenError is consulted only after a conflict is found; otherwise hidden stays
            // false and the caller does not use it.
            bool res = FindPackageProcessConflict(previousErrorMessages, out packageProcessConflict);

            if (res)
            {
                hidden = IsHiddenError(previousErrorMessages);
            }

            return res;
        }

        #endregion public methods
    }
}
