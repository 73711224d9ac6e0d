/*
 * Removes files and folders and, when one stays locked, falls back on MoveFileEx to schedule its
 * deletion at the next reboot. Only IOException and UnauthorizedAccessException are handled; any
 * other exception passes to the caller.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using InstallerNetLib.Definitions;
using InstallerNetLib.Helpers;
using InstallerNetLib.Logging;

namespace InstallerNetLib.FileSystem
{
    /// <summary>
    /// Deletes installer files even when they are read-only or still in use: the read-only flag is
    /// cleared, the delete is retried, and a file that stays locked is deleted at the next reboot.
    /// </summary>
    public class InstallFileDeleter
    {
        /// <summary>
        /// Total tries for one file; a failure on the last try hands the file to DeleteAtReboot.
        /// </summary>
        private const int Attempts = 3;

        public void DeleteFileForced(string filePath)
        {
            // The loop ends as soon as the file is gone. Example: two failed tries wait 100 ms
            // each, and a third failure schedules the reboot delete.
            for (var attempt = 1; File.Exists(filePath); attempt++)
            {
                try
                {
                    // The read-only flag is cleared first, since File.Delete refuses a read-only
                    // file.
                    File.SetAttributes(filePath, FileAttributes.Normal);
                    File.Delete(filePath);
                }
                catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
                {
                    if (attempt == Attempts)
                    {
                        DeleteAtReboot(filePath, e);
                        return;
                    }
                    Thread.Sleep(100);
                }
            }
        }

        public void DeleteDirectoryForced(string directoryPath)
        {
            try
            {
                DirHelper.RemoveReadOnlyInDirectoryRecursive(directoryPath);
                // No retry here: one failure schedules the whole folder for the reboot.
                Directory.Delete(directoryPath, true);
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                DeleteAtReboot(directoryPath, e);
            }
        }

        public void DeleteDirectory(string directoryPath)
        {
            try
            {
                // Non-recursive: a folder that still has content fails, and the failure is only
                // logged.
                Directory.Delete(directoryPath);
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                WixLogger.Exception(WixLogger.CurrentSource, e);
            }
        }

        private static void DeleteAtReboot(string path, Exception reason)
        {
            WixLogger.Exception(WixLogger.CurrentSource, $"'{path}' is deleted at the next reboot: {reason.Message}");
            try
            {
                // A null new name together with the delay flag asks Windows to delete the path at
                // restart.
                MoveFileEx(path, null, InstallerConstants.MoveFileDelayUntilReboot);
            }
            catch (Exception e) when (e is DllNotFoundException || e is EntryPointNotFoundException)
            {
                WixLogger.Exception(WixLogger.CurrentSource, e);
            }
        }

        [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern bool MoveFileEx(string existingFileName, string newFileName, int flags);
    }
}
