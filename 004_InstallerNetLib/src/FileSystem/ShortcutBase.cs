/*
 * Creates and removes Windows .lnk shortcut files named after a display name in a chosen folder.
 * Subclasses override Install and Remove and call the protected InstallShortcut and RemoveShortcut
 * helpers, which turn a special folder or a plain folder plus the name into Folder\Name.lnk.
 * Installing first deletes any shortcut already at that address. It then checks that the target is
 * an existing file and writes the shortcut through the Windows Script Host COM object. Failures
 * are logged and returned as false; exceptions thrown while building the path are not caught here
 * and reach the caller.
 */
using System;
using System.IO;
using InstallerNetLib.Logging;

namespace InstallerNetLib.FileSystem
{
    public class ShortcutBase
    {
        /// <summary>
        /// Install shortcut
        /// </summary>
        /// <param name="displayName">dearbe displayname used by shortcut later, too!</param>
        /// <param name="targetPath">path to file which should be started by shortcut</param>
        public virtual void Install(string displayName, string targetPath)
        {
            // The base version creates nothing and only logs a warning; a subclass has to override
            // it.
            SessionLogger.Warning("install bundle = '" + displayName + "', path = '" + targetPath + "', not defined!");
        }
        /// <summary>
        /// Remove shortcut
        /// </summary>
        /// <param name="displayName"></param>
        public virtual void Remove(string displayName)
        {
            // The base version removes nothing and only logs a warning.
            SessionLogger.Warning("install bundle = '" + displayName + "', not defined!");
        }

        /// <summary>
        /// Folder can be taken with <see cref="System.IO.Path.GetDirectoryName" />
        /// </summary>
        /// <param name="targetPath"></param>
        /// <param name="specialFolder"></param>
        /// <param name="bundleDisplayName"></param>
        /// <returns></returns>
        protected bool InstallShortcut(string targetPath, Environment.SpecialFolder specialFolder, string bundleDisplayName)
        {
            // Resolves the special folder for this machine. If the folder has no path,
            // GetFolderPath returns an empty string and the shortcut address becomes just
            // Name.lnk, relative to the current directory.
            string folder = Environment.GetFolderPath(specialFolder);
            return InstallShortcut(targetPath, folder, bundleDisplayName);
        }

        /// <summary>
        /// Folder can be taken with <see cref="System.IO.Path.GetDirectoryName" />
        /// </summary>
        /// <param name="targetPath"></param>
        /// <param name="folder"></param>
        /// <param name="bundleDisplayName"></param>
        /// <returns></returns>
        protected bool InstallShortcut(string targetPath, string folder, string bundleDisplayName)
        {
            bool success = false;
            SessionLogger.Info(GetType().Name + " - InstallShortcut - Begin install shortcut targetpath = '" + targetPath + "', folder = '" + folder + "', displayName= '" + bundleDisplayName + "'");
            string shortcutAddress = GetShortcutPathAndFilename(folder, bundleDisplayName);
            SessionLogger.Info(GetType().Name + " - InstallShortcut - shortcutAddress = '" + shortcutAddress + "'");
            // Deleting first means a new shortcut replaces any old one. A false result covers both
            // a missing file and a failed delete, and in either case the method goes on to create
            // the shortcut.
            if (!DeleteExistingShortcut(shortcutAddress))
            {
                SessionLogger.Warning("shortcut " + shortcutAddress + " doesnt't exists yet, but ist ok");
            }
            // The result depends only on creation; whether an old shortcut was removed does not
            // change it.
            if (CreateShortcut(targetPath, shortcutAddress, bundleDisplayName))
            {
                SessionLogger.Info("shortcut " + shortcutAddress + " created successfully!");
                success = true;
            }
            else
            {
                SessionLogger.Error("shortcut " + shortcutAddress + " couldn't be created!");
            }
            return success;
        }

        /// <summary>
        /// Returns false both when the shortcut was missing and when it could not be deleted.
        /// </summary>
        protected bool RemoveShortcut(Environment.SpecialFolder specialFolder, string bundleDisplayName)
        {
            string shortcutAddress = GetShortcutPathAndFilename(specialFolder, bundleDisplayName);
            return DeleteExistingShortcut(shortcutAddress);
        }

        protected bool RemoveShortcut(string folder, string bundleDisplayName)
        {
            string shortcutAddress = GetShortcutPathAndFilename(folder, bundleDisplayName);
            return DeleteExistingShortcut(shortcutAddress);
        }

        private string GetShortcutPathAndFilename(Environment.SpecialFolder specialFolder, string bundleDisplayName)
        {
            string desktopFullFileName = GetShortcutPathAndFilename(Environment.GetFolderPath(specialFolder), bundleDisplayName);
            return desktopFullFileName;
        }

        /// <summary>
        /// Example: folder F and name App give F\App.lnk; the display name is used unchanged as the
        /// file name.
        /// </summary>
        private string GetShortcutPathAndFilename(string folder, string bundleDisplayName)
        {
            string desktopFullFileName = Path.Combine(folder,
                bundleDisplayName + ".lnk");
            return desktopFullFileName;
        }

        /// <summary>
        /// Returns false for null, or when Delete throws; the exception is logged and not passed
        /// on.
        /// </summary>
        private bool SafeFileDelete(FileInfo fileInfo)
        {
            bool success = false;
            try
            {
                if (fileInfo != null)
                {
                    fileInfo.Delete();
                    success = true;
                }
            }
            catch (Exception ex)
            {
                WixLogger.Exception(WixLogger.CurrentSource, ex);
            }
            return success;
        }

        /// <summary>
        /// True only when a file existed and was deleted. A missing file is logged as an error here
        /// even though InstallShortcut goes on normally.
        /// </summary>
        private bool DeleteExistingShortcut(string shortcutPathAndFilename)
        {
            bool success = false;
            try
            {
                FileInfo file = new FileInfo(shortcutPathAndFilename);
                if (file.Exists)
                {
                    if (SafeFileDelete(file))
                    {
                        SessionLogger.Info("Shortcut deleted '" + shortcutPathAndFilename + "'");
                        success = true;
                    }
                    else
                    {
                        SessionLogger.Error("Shortcut '" + shortcutPathAndFilename + "' cannot be removed!");
                    }
                }
                else
                {
                    SessionLogger.Error("Shortcut '" + shortcutPathAndFilename + "' doesn't exist!");
                }
            }
            catch (Exception ex)
            {
                WixLogger.Exception(WixLogger.CurrentSource, ex);
            }
            return success;
        }

        /// <summary>
        /// The target must be an existing file: a blank path or a directory path returns false
        /// without touching the COM object.
        /// </summary>
        private bool CreateShortcut(string targetPath, string shortcutAddress, string bundleDisplayName)
        {
            bool success = false;
            if (!string.IsNullOrWhiteSpace(targetPath))
            {
                FileInfo fileInfo = new FileInfo(targetPath);
                if (fileInfo.Exists)
                {
                    success = CreateShortcut(shortcutAddress, bundleDisplayName, fileInfo);
                }
                else
                {
                    SessionLogger.Info("CreateShortcut: Is not a file: '" + targetPath + "'");
                }
            }
            else
            {
                SessionLogger.Error("CreateShortcut: File path is empty!");
            }
            return success;
        }

        /// <summary>
        /// WshShell.CreateShortcut returns a shortcut object for the address; nothing is written to
        /// disk until Save.
        /// </summary>
        private bool CreateShortcut(string shortcutAddress, string bundleDisplayName, FileInfo fileInfo)
        {
            bool success = false;
            try
            {
                IWshRuntimeLibrary.WshShell wsh = new IWshRuntimeLibrary.WshShell();

                SessionLogger.Info("CreateShortcut: Begin create shortcut '" + shortcutAddress + "'");
                IWshRuntimeLibrary.IWshShortcut shortcut = (IWshRuntimeLibrary.IWshShortcut)wsh.CreateShortcut(shortcutAddress);
                if (shortcut != null)
                {
                    shortcut.Description = bundleDisplayName;
                    shortcut.TargetPath = fileInfo.FullName;
                    // The working directory is the target file's own folder, so the program starts
                    // with its location as its current directory.
                    shortcut.WorkingDirectory = fileInfo.DirectoryName;
                    shortcut.Save();
                    SessionLogger.Info("CreateShortcut: Shortcut saved to: '" + shortcutAddress + "'");
                    success = true;
                }
                else
                {
                    SessionLogger.Error("CreateShortcut: Shortcut could not be created to: '" + shortcutAddress + "'");
                }
            }
            catch (Exception ex)
            {
                // Any COM or file-system error is logged and reported as false.
                WixLogger.Exception(this.GetType().Name + " - CreateShortcut", ex);
            }
            return success;
        }
     }
}
