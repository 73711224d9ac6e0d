using InstallerNetLib.Logging;
using System;
using System.IO;
using System.Reflection;
using System.Security;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Text;
using System.Text.RegularExpressions;

namespace InstallerNetLib.Helpers
{
    /// <summary>
    /// Directory I/O
    /// </summary>
    public static class DirHelper
    {
        /// <summary>
        /// Process directory (even if called from other apps)
        /// </summary>
        /// <returns>Process directory</returns>
        public static string GetProcessDirectory()
        {
            // Empty when the main module is not available.
            var processLocation = System.Diagnostics.Process.GetCurrentProcess().MainModule?.FileName;
            var directory = string.Empty;
            if (!string.IsNullOrEmpty(processLocation))
            {
                directory = new FileInfo(processLocation).DirectoryName;
            }
            return directory;
        }

        /// <summary>
        /// Is directory writable
        /// </summary>
        /// <param name="directoryPath">Directory path</param>
        /// <returns>True if it is, otherwise false</returns>
        public static bool IsWritableDirectory(string directoryPath)
        {
            var isWritable = false;
            var createdDirectory = false;
            try
            {
                if (!string.IsNullOrWhiteSpace(directoryPath))
                {
                    // Missing directories are created for the test and remembered so they can be
                    // removed afterwards.
                    createdDirectory = MakeSureDirectoryExists(directoryPath);
                    // A GUID name avoids overwriting or deleting an existing file.
                    var path = Path.Combine(directoryPath, Guid.NewGuid() + ".txt");
                    System.IO.File.WriteAllText(path, "Write test");
                    // Set before the delete, so a failing delete still reports the directory as
                    // writable.
                    isWritable = true;
                    System.IO.File.Delete(path);
                }
            }
            catch (UnauthorizedAccessException)
            {
                // Denied access is the expected "not writable" outcome and is not logged.
                isWritable = false;
            }
            catch (Exception ex)
            {
                // Other failures are logged and leave the result as it was at the point of
                // failure.
                LogException(MethodBase.GetCurrentMethod()?.Name, ex);
            }

            // Runs after both catches, so a directory created for the test is removed on failure
            // too. The delete is not recursive and only logs if something is left inside.
            if (createdDirectory)  // in that case we need to delete directory
            {
                DeleteDirectory(directoryPath, false);
            }

            return isWritable;
        }

        /// <summary>
        /// Delete directory recursively, delete read only attributes as well.
        /// </summary>
        /// <param name="directoryPath"></param>
        public static void DeleteDirectoryRecursive(string directoryPath)
        {
            DeleteDirectory(directoryPath, true);
        }

        /// <summary>
        /// Every exception is logged and swallowed, so callers cannot tell whether the delete
        /// happened.
        /// </summary>
        static void DeleteDirectory(string directoryPath, bool recursive)
        {
            try
            {
                Directory.Delete(directoryPath, recursive);
            }
            catch (Exception ex)
            {
                LogException(MethodBase.GetCurrentMethod()?.Name, ex);
            }
        }

        /// <summary>
        /// Delete directory recursively, delete read only attributes as well.
        /// </summary>
        /// <param name="directory"></param>
        public static void DeleteDirectoryRecursive(DirectoryInfo directory)
        {
            try
            {
                // Only the listed exception types are logged; any other exception, including a
                // null directory, reaches the caller.
                directory.Delete(true);
            }
            catch (DirectoryNotFoundException ex) 
            { 
                LogException(MethodBase.GetCurrentMethod()?.Name, ex);
            }
            catch (SecurityException ex) 
            { 
                LogException(MethodBase.GetCurrentMethod()?.Name, ex);
            }
            catch (UnauthorizedAccessException ex) 
            {
                LogException(MethodBase.GetCurrentMethod()?.Name, ex);
            }
            catch (IOException ex) 
            { 
                LogException(MethodBase.GetCurrentMethod()?.Name, ex);
            }
        }

        /// <summary>
        /// Make sure that directory exists.
        /// </summary>
        /// <param name="path">Directory path</param>
        /// <returns>True if directory was created during this method, otherwise false</returns>
        public static bool MakeSureDirectoryExists(string path)
        {
            // False both when the directory already existed and when creating it failed or the
            // path was blank; failures are only logged.
            var created = false;
            try
            {
                if (!string.IsNullOrWhiteSpace(path))
                {
                    if (!Directory.Exists(path))
                    {
                        LogMessageCreateDirectory(MethodBase.GetCurrentMethod()?.Name, path);
                        Directory.CreateDirectory(path);
                        created = true;
                    }
                }
            }
            catch (Exception ex)
            {
                LogException(MethodBase.GetCurrentMethod()?.Name, ex);
            }
            return created;
        }

        /// <summary>
        /// Finds the first existing directory upwards where we can write
        /// </summary>
        /// <param name="sourceDir">Source directory</param>
        /// <returns>First existing directory upwards or empty directory when not found</returns>
        public static string FindFirstExistingDirectory(string sourceDir)
        {
            var result = string.Empty;
            var dir = sourceDir;
            var exists = Directory.Exists(dir);
            if (exists)
            {
                result = dir;
            }
            else
            {
                // A backslash is preferred; a forward slash is used only when the path has no
                // backslash at all.
                var last = dir.LastIndexOf('\\');
                if (last < 0)
                {
                    last = dir.LastIndexOf('/');
                }
                // Stops at a separator at index 0 or when none is left, returning empty. For
                // example, if only C:\a exists, C:\a\b\c returns C:\a.
                if (last > 0)
                {
                    dir = dir.Substring(0, last);
                    result = FindFirstExistingDirectory(dir);
                }
            }
            return result;
        }

        /// <summary>
        /// Creates a directory with full everybody read-write-execute
        /// </summary>
        /// <param name="fullPath">Full directory path</param>
        public static void PrepareDirectory(string fullPath)
        {
            // An existing directory is left as is, including its access rights.
            if (!Directory.Exists(fullPath))
            {
                Directory.CreateDirectory(fullPath);
                var added = AddDirEveryOneAccessRights(fullPath, out var accessControl);
                if (added)
                {
                    // The rule was only added to the in-memory security object; it takes effect
                    // only once written back here.
                    Directory.SetAccessControl(fullPath, accessControl);
                }
                else
                {
                    // When access control was read but the rule could not be added, the failure
                    // has already been logged.
                    if (accessControl == null)
                    {
                        LogErrorSetFileAccessRightsFailedSecurityNotAvailable(MethodBase.GetCurrentMethod()?.Name);
                    }
                }
            }
        }

        /// <summary>
        /// Adds full access rights for everybody.
        /// </summary>
        /// <param name="fullPath">Directory path</param>
        /// <param name="security">DirectorySecurity object with new access rights</param>
        /// <returns>True when succeeded, otherwise false.</returns>
        public static bool AddDirEveryOneAccessRights(string fullPath, out DirectorySecurity? security)
        {
            var added = false;
            security = null;
            try
            {
                if (Directory.Exists(fullPath))
                {
                    security = Directory.GetAccessControl(fullPath);
                    if (security != null)
                    {
                        // The world SID is the well-known Everyone group.
                        var everyOneIdentifier = new SecurityIdentifier(WellKnownSidType.WorldSid, null);
                        // Container and object inheritance make subdirectories and files created
                        // later inherit the rule. The rule is only added to the returned object;
                        // the caller has to apply it.
                        security.AddAccessRule(new FileSystemAccessRule(everyOneIdentifier,
                                                       FileSystemRights.Read | FileSystemRights.Write |
                                                       FileSystemRights.Modify | FileSystemRights.ReadAndExecute |
                                                       FileSystemRights.ReadData | FileSystemRights.WriteData |
                                                       FileSystemRights.AppendData | FileSystemRights.ReadExtendedAttributes |
                                                       FileSystemRights.WriteExtendedAttributes | FileSystemRights.ExecuteFile |
                                                       FileSystemRights.ReadAttributes | FileSystemRights.WriteAttributes |
                                                       FileSystemRights.Delete | FileSystemRights.ReadPermissions |
                                                       FileSystemRights.Synchronize,
                                                       InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit,
                                                       PropagationFlags.None, AccessControlType.Allow));
                        added = true;
                    }
                    else
                    {
                        LogErrorSetFileAccessRightsFailedSecurityNotAvailable(MethodBase.GetCurrentMethod()?.Name);
                    }
                }
                else
                {
                    LogErrorFileNotFound(MethodBase.GetCurrentMethod()?.Name, fullPath);
                }
            }
            catch (Exception ex)
            {
                LogException(MethodBase.GetCurrentMethod()?.Name, ex);
            }
            return added;
        }

        /// <summary>
        /// Adds full access rights for everybody.
        /// </summary>
        /// <param name="fullPath">File path</param>
        /// <returns>True when succeeded, otherwise false.</returns>
        public static bool AddFileEveryOneAccessRights(string fullPath)
        {
            var added = false;
            try
            {
                if (System.IO.File.Exists(fullPath))
                {
                    var security = System.IO.File.GetAccessControl(fullPath);
                    if (security != null)
                    {
                        var everyOneIdentifier = new SecurityIdentifier(WellKnownSidType.WorldSid, null);
                        // A file has no children, so no inheritance flags are set.
                        security.AddAccessRule(new FileSystemAccessRule(everyOneIdentifier,
                            FileSystemRights.Read | FileSystemRights.Write | FileSystemRights.Modify |
                            FileSystemRights.ReadAndExecute |                                                       
                            FileSystemRights.ReadData | FileSystemRights.WriteData |
                            FileSystemRights.AppendData | FileSystemRights.ReadExtendedAttributes |
                            FileSystemRights.WriteExtendedAttributes | FileSystemRights.ExecuteFile |
                            FileSystemRights.ReadAttributes | FileSystemRights.WriteAttributes |
                            FileSystemRights.Delete | FileSystemRights.ReadPermissions |
                            FileSystemRights.Synchronize,
                            InheritanceFlags.None, PropagationFlags.None, AccessControlType.Allow));
                        // Unlike the directory variant, the rule is written to the file here.
                        System.IO.File.SetAccessControl(fullPath, security);
                        added = true;
                    }
                    else
                    {
                        LogErrorSetFileAccessRightsFailedSecurityNotAvailable(MethodBase.GetCurrentMethod()?.Name);
                    }
                }
                else
                {
                    LogErrorFileNotFound(MethodBase.GetCurrentMethod()?.Name, fullPath);
                }
            }
            catch (Exception ex)
            {
                LogException(MethodBase.GetCurrentMethod()?.Name, ex);
            }
            return added;
        }

        /// <summary>
        /// Set read attribute to false recursively for all subdirectories and their subdirectories and their sub...
        /// Using recursive algorithm, careful with deep recursion (it shouldn't be any)
        /// </summary>
        /// <param name="workingDirectoryPath">Directory path</param>
        public static void RemoveReadOnlyInDirectoryRecursive(string workingDirectoryPath)
        {
            // A null or empty path does nothing.
            if (GetDirectoryInfo(workingDirectoryPath, out var directoryInfo))
            {
                RemoveReadOnlyInDirectoryRecursive(directoryInfo);
            }
        }

        static bool GetDirectoryInfo(string directory, out DirectoryInfo? directoryInfo)
        {
            var result = false;
            directoryInfo = null;
            try
            {
                if (!string.IsNullOrEmpty(directory))
                {
                    directoryInfo = new DirectoryInfo(directory);
                    result = true;
                }
            }
            catch (ArgumentNullException e)
            {
                LogException(MethodBase.GetCurrentMethod()?.Name, e);
            }
            catch (SecurityException e)
            {
                LogException(MethodBase.GetCurrentMethod()?.Name, e);
            }
            catch (ArgumentException e)
            {
                LogException(MethodBase.GetCurrentMethod()?.Name, e);
            }
            catch (PathTooLongException e)
            {
                LogException(MethodBase.GetCurrentMethod()?.Name, e);
            }
            return result;
        }

        /// <summary>
        /// Set read attribute to false recursively for all subdirectories and their subdirectories and their sub...
        /// Using recursive algorithm, careful with deep recursion (it shouldn't be any)
        /// </summary>
        /// <param name="directory">Directory info</param>
        public static void RemoveReadOnlyInDirectoryRecursive(DirectoryInfo? directory)
        {
            if (directory != null)
            {
                try
                {
                    // The mask ~0x1 clears only the ReadOnly bit and keeps the others, e.g.
                    // ReadOnly|Archive (0x21) becomes Archive (0x20).
                    const FileAttributes ReadOnlyFileAttribute = (FileAttributes)(~0x00000001);

                    // The directory's own attribute is cleared before its files.
                    directory.Attributes &= ReadOnlyFileAttribute;
                    foreach (var fileInfo in directory.GetFiles())
                    {
                        fileInfo.Attributes &= ReadOnlyFileAttribute;
                    }
                }
                catch (FileNotFoundException ex)
                {
                    LogException(MethodBase.GetCurrentMethod()?.Name, ex);
                }
                catch (DirectoryNotFoundException ex)
                {
                    LogException(MethodBase.GetCurrentMethod()?.Name, ex);
                }
                catch (SecurityException ex)
                {
                    LogException(MethodBase.GetCurrentMethod()?.Name, ex);
                }
                catch (ArgumentException ex)
                {
                    LogException(MethodBase.GetCurrentMethod()?.Name, ex);
                }
                catch (IOException ex)
                {
                    LogException(MethodBase.GetCurrentMethod()?.Name, ex);
                }

                // Subdirectories are still visited when clearing attributes here failed, because
                // the catches above let execution continue.
                if (GetDirectories(directory, out var directoryInfos))
                {
                    foreach(var dir in directoryInfos)
                    {
                        RemoveReadOnlyInDirectoryRecursive(dir);
                    }
                }
            }
        }

        /// <summary>
        /// On failure the result is false and the array stays null. Callers pass only non-null
        /// directories.
        /// </summary>
        static bool GetDirectories(DirectoryInfo? directoryInfo, out DirectoryInfo[] directoryInfos)
        {
            var result = false;
            directoryInfos = null;
            try
            {
                directoryInfos = directoryInfo.GetDirectories();
                result = true;
            }
            catch (DirectoryNotFoundException e)
            {
                LogException(MethodBase.GetCurrentMethod()?.Name, e);
            }
            catch (SecurityException e)
            {
                LogException(MethodBase.GetCurrentMethod()?.Name, e);
            }
            catch (UnauthorizedAccessException e)
            {
                LogException(MethodBase.GetCurrentMethod()?.Name, e);
            }
            return result;
        }

        /// <summary>
        /// Is defined path allowed to delete
        /// </summary>
        /// <param name="path"></param>
        /// <returns>True if defined directory is allowed to delete, otherwise false</returns>
        public static bool IsAllowedToDeleteFolder(string path)
        {
            // All three checks must pass: absolute, not a drive or share root, and not containing
            // any special folder.
            return IsAbsolutePath(path) && !IsRootPath(path) && !IsSpecialPath(path);
        }

        /// <summary>
        /// Is defined path absolute (without access to network)
        /// </summary>
        /// <param name="path"></param>
        /// <returns>True if defined directory is absolute and local, otherwise false</returns>
        static bool IsAbsolutePath(string path)
        {
            var check = false;
            if (!string.IsNullOrWhiteSpace(path))
            {
                try
                {
                    if (Path.IsPathRooted(path))
                    {
                        var full = Path.GetFullPath(path);
                        // Accepts a drive-letter path such as C:\ or any path starting with two
                        // backslashes. Every caught exception leaves the result false.
                        check = Regex.IsMatch(full, @"^[a-zA-Z]:\\") || full.StartsWith(@"\\");
                    }
                }
                catch (RegexMatchTimeoutException)
                {
                    // When path is too complicated, requires too much time to complete deep parsing
                    // Non absolute directory is considered as error, since we don't know where we can delete in such case.
                }
                catch (ArgumentException)
                {
                    // path is a zero-length string, contains only white space, or contains one or more of the invalid characters defined in GetInvalidPathChars.

                }
                catch (SecurityException)
                {
                    // The caller does not have the required permission.
                }
                catch (NotSupportedException)
                {
                    // path contains a colon character (:) that is not part of a drive label ("C:\").

                }
                catch (PathTooLongException)
                {
                    // The specified path, file name, or both exceed the system-defined maximum length

                }
            }
            return check;
        }

        /// <summary>
        /// Is defined directory root or system (other check failed) directoty
        /// </summary>
        /// <param name="path"></param>
        /// <returns>True if defined directory is root or system (other condition mismatch), otherwise false</returns>
        static bool IsRootPath(string path)
        {
            var check = false;
            if (!string.IsNullOrWhiteSpace(path))
            {
                try
                {
                    // Trailing separators are trimmed so "C:\" and its root "C:" compare equal,
                    // while "C:\Temp" differs from "C:". The comparison ignores case.
                    var full = Path.GetFullPath(path).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
                    var root = Path.GetPathRoot(full).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
                    check = string.Equals(full, root, StringComparison.OrdinalIgnoreCase);
                }
                catch (ArgumentException)
                {
                    // path is a zero-length string, contains only white space, or contains one or more of the invalid characters defined in GetInvalidPathChars.

                }
                catch (SecurityException)
                {
                    // The caller does not have the required permission.
                }
                catch (NotSupportedException)
                {
                    // path contains a colon character (:) that is not part of a drive label ("C:\").

                }
                catch (PathTooLongException)
                {
                    // The specified path, file name, or both exceed the system-defined maximum length

                }
            }
            return check;
        }

        /// <summary>
        /// Check if some special microsoft folder is located inside defined checked path
        /// </summary>
        /// <param name="filePath">Checked File path</param>
        /// <returns>True when some special microsoft folder is located inside checked path, otherwise false</returns>
        static bool IsSpecialPath(string filePath)
        {
            var check = false;
            if (!string.IsNullOrWhiteSpace(filePath))
            {
                // Every value of the enum is checked; values that map to an empty path on this
                // machine are skipped by the next check.
                var specialFolders = Environment.SpecialFolder.GetValues(typeof(Environment.SpecialFolder));
                foreach (var specialFolder in specialFolders)
                {
                    var specialFolderPath = Environment.GetFolderPath((Environment.SpecialFolder)specialFolder);
                    if (!string.IsNullOrWhiteSpace(specialFolderPath))
                    {
                        if (IsPathPartOfSpecialFolder(filePath, specialFolderPath))
                        {
                            check = true;
                            break;
                        }
                    }
                }
            }
            return check;
        }

        static bool IsPathPartOfSpecialFolder(string pathToCheck, string specialFolderPath)
        {
            var check = false;
            try
            {
                var specifalPath = Path.GetFullPath(specialFolderPath).TrimEnd(Path.DirectorySeparatorChar).ToLowerInvariant();
                var wxsFullPath = Path.GetFullPath(pathToCheck).TrimEnd(Path.DirectorySeparatorChar).ToLowerInvariant();
                // True when the checked path is the special folder or one of its ancestors, e.g.
                // C:\Users matches C:\Users\me\Documents. This is a plain string prefix test on
                // lower-cased paths, so C:\Prog also matches C:\Program Files. A path below a
                // special folder does not match.
                check = specifalPath.StartsWith(wxsFullPath);
            }
            catch (ArgumentException)
            {
                // path is a zero-length string, contains only white space, or contains one or more of the invalid characters defined in GetInvalidPathChars.

            }
            catch (SecurityException)
            {
                // The caller does not have the required permission.
            }
            catch (NotSupportedException)
            {
                // path contains a colon character (:) that is not part of a drive label ("C:\").

            }
            catch (PathTooLongException)
            {
                // The specified path, file name, or both exceed the system-defined maximum length

            }
            return check;
        }

        static void LogMessageCreateDirectory(string methodName, string path)
        {
            var methodInfo = GetClassMethodInfo(methodName);
            var builder = new StringBuilder();
            builder.Append("directory " + path + " doesn't exist, let's create it.");
            // A relative path is resolved against the current directory, so that directory is
            // logged with it.
            if (!Path.IsPathRooted(path))
            {
                var currentDirectory = Environment.CurrentDirectory;
                builder.Append("(relative to currentDirectory = '" + currentDirectory + "')");
            }
            else
            {
                builder.Append("(absolute path)");
            }
            WixLogger.Info(methodInfo??"", builder.ToString());
        }

        static void LogErrorSetFileAccessRightsFailedSecurityNotAvailable(string methodName)
        {
            WixLogger.Error(GetClassMethodInfo(methodName) + ": set file access rights failed, security not available");
        }

        static void LogErrorFileNotFound(string methodName, string fullPath)
        {
            WixLogger.Error(GetClassMethodInfo(methodName) + ": set access rights - file '" + fullPath + "' doesn't exist");
        }

        static void LogException(string methodName, Exception exception)
        {
            WixLogger.Exception(GetClassMethodInfo(methodName) ?? "", exception);
        }

        static string GetClassMethodInfo(string methodName)
        {
            // The declaring type of this method is DirHelper, so every message is tagged with this
            // class.
            return ReflectHelper.GetClassMethodInfo(System.Reflection.MethodBase.GetCurrentMethod()?.DeclaringType, methodName);
        }
    }
}
