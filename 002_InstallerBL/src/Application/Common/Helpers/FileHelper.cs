/*
 * Wraps file and drive queries for the installer: deleting files, formatting byte counts, and
 * checking whether the drive of a target path is ready and has room. FindDriveInPath turns a path
 * into a drive root, and IsDriveAvailable matches that root against the ready drives. The disk
 * space methods build on the DriveInfo it finds. File system failures are logged through WixLogger
 * and turned into a fallback result rather than thrown.
 */
using InstallerBL.Properties;
using InstallerNetLib.Helpers;
using InstallerNetLib.Logging;
using System;
using System.IO;
using System.Reflection;

namespace InstallerBL.Application.Common.Helpers
{
    public class FileHelper
    {
        /// <summary>
        /// A missing file is skipped silently; a delete failure, such as on a locked or read-only
        /// file, is logged and swallowed, so callers cannot tell that it failed.
        /// </summary>
        public static void SafeDeleteFile(string fileName)
        {
            try
            {
                if (File.Exists(fileName))
                {
                    LogMessageRemoveFile(MethodBase.GetCurrentMethod()?.Name, fileName);
                    File.Delete(fileName);
                }
            }
            catch (Exception ex)
            {
                LogException(MethodBase.GetCurrentMethod()?.Name, ex);
            }
        }

        /// <summary>
        /// Picks the largest binary unit the size reaches and rounds to two decimals with
        /// Math.Round's default to-even rounding. For example, 1536 gives "1.5 KB" and 5368709120
        /// gives "5 GB"; values under 1024, including zero and negatives, print unrounded with the
        /// localized Bytes text. Numbers are formatted with the current culture.
        /// </summary>
        public static string ToFileSize(long source)
        {
            double fileSize = Convert.ToDouble(source);
            string fileSizeString;
            if (fileSize >= Math.Pow(1024, 3))
            {
                fileSizeString = Math.Round(fileSize / Math.Pow(1024, 3), 2) + " GB";
            }
            //file size display in megabytes
            else if (fileSize >= Math.Pow(1024, 2))
            {
                fileSizeString = Math.Round(fileSize / Math.Pow(1024, 2), 2) + " MB";
            }
            // file size display in kilobytes
            else if (fileSize >= 1024)
            {
                fileSizeString = Math.Round(fileSize / 1024, 2) + " KB";
            }
            //file size display in bytes
            else
            {
                fileSizeString = fileSize + " " + Resources.Bytes;
            }
            return fileSizeString;
        }


        public static string ToAvailableDiskSpace(string locationPath)
        {
            // Returns "--" when no ready drive matches the path, and an empty string when reading
            // its free space fails.
            bool isAvail = IsDriveAvailable(locationPath, out DriveInfo drive);
            string availableDiskSpace = string.Empty;
            if (isAvail)
            {
                try
                {
                    availableDiskSpace = ToFileSize(drive.AvailableFreeSpace);
                }
                catch (IOException ex)
                {
                    LogException(MethodBase.GetCurrentMethod()?.Name, ex);
                }
                catch (UnauthorizedAccessException ex)
                {
                    LogException(MethodBase.GetCurrentMethod()?.Name, ex);
                }
            }
            else
            {
                availableDiskSpace = "--";
            }

            return availableDiskSpace;
        }

        public static bool IsEnoughAvailableDiskSpace(string locationPath, long neededDiskSpace)
        {
            bool isEnoughDiskSpace;
            bool isDriveAvailable = IsDriveAvailable(locationPath, out DriveInfo drive);
            // Starts from drive availability, so a path with no ready drive reports false.
            isEnoughDiskSpace = isDriveAvailable;
            if (isDriveAvailable)
            {
                try
                {
                    long maxDiskSpaceWithExtra = drive.AvailableFreeSpace;

                    // Strict comparison: needing exactly the free amount, e.g. 100 bytes with 100
                    // free, counts as not enough.
                    isEnoughDiskSpace = neededDiskSpace < maxDiskSpaceWithExtra;
                }
                catch (IOException ex)
                {
                    isEnoughDiskSpace = false;
                    LogException(MethodBase.GetCurrentMethod()?.Name, ex);
                }
                catch (UnauthorizedAccessException ex)
                {
                    isEnoughDiskSpace = false;
                    LogException(MethodBase.GetCurrentMethod()?.Name, ex);
                }
            }
            return isEnoughDiskSpace;
        }

        public static bool IsDriveAvailable(string locationPath)
        {
            return IsDriveAvailable(locationPath, out DriveInfo _);
        }

        private static bool IsDriveAvailable(string locationPath, out DriveInfo driveResult)
        {
            bool isAvail = false;
            driveResult = null;
            string methodName = System.Reflection.MethodBase.GetCurrentMethod()?.Name;
            // An empty root, as for a relative path, equals no drive name, so the result stays
            // false.
            string locationPathDriveName = FindDriveInPath(locationPath);
            if (locationPathDriveName != null)
            {
                try
                {
                    DriveInfo[] driveInfos = DriveInfo.GetDrives();
                    foreach (DriveInfo drive in driveInfos)
                    {
                        // Matches by name such as "C:\\", ignoring case; UNC and relative paths never match
                        // a drive name.
                        if (drive.IsReady && string.Equals(drive.Name, locationPathDriveName, StringComparison.OrdinalIgnoreCase))
                        {
                            driveResult = drive;
                            isAvail = true;
                            break;
                        }
                    }
                }
                catch (IOException ex)
                {
                    LogException(methodName, ex);
                }
                catch (UnauthorizedAccessException ex)
                {
                    LogException(methodName, ex);
                }
            }
            // The result is logged on every call, whether or not a drive was found.
            LogMessageDriveAvailable(methodName, locationPath, isAvail);
            return isAvail;
        }

        /// <summary>
        /// Returns the path root, with a bare drive letter completed to drive form so it can equal
        /// DriveInfo.Name; e.g. "C:file.txt" gives root "C:", which becomes "C:\". Other roots are
        /// returned as GetPathRoot gives them. An empty string comes back for null, empty or
        /// relative paths, or when the path is rejected.
        /// </summary>
        public static string FindDriveInPath(string path)
        {
            string drive = string.Empty;
            try
            {
                if (!string.IsNullOrEmpty(path))
                {
                    drive = Path.GetPathRoot(path);
                    if (!string.IsNullOrEmpty(drive) && drive.Length == 2 && drive.Substring(1, 1) == ":")
                    {
                        drive += "\\";
                    }
                }
            }
            catch (ArgumentException ex)
            {
                LogException(MethodBase.GetCurrentMethod()?.Name, ex);
            }
            return drive;
        }

        private static void LogException(string methodName, Exception exception)
        {
            WixLogger.Exception(GetClassMethodInfo(methodName), exception);
        }

        private static void LogMessageRemoveFile(string methodName, string fileName)
        {
            WixLogger.Info(GetClassMethodInfo(methodName), "remove file " + fileName);
        }

        private static void LogMessageDriveAvailable(string methodName, string locationPath, bool result)
        {
            WixLogger.Info(GetClassMethodInfo(methodName), string.Format("Drive {0} available: {1}", locationPath, result));
        }

        /// <summary>
        /// DeclaringType is read inside this method, so it is always FileHelper; the method name
        /// comes from the caller.
        /// </summary>
        private static string GetClassMethodInfo(string methodName)
        {
            return ReflectHelper.GetClassMethodInfo(MethodBase.GetCurrentMethod()?.DeclaringType, methodName);
        }
    }
}
