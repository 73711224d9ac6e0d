/*
 * Puts the product's shortcut into the all-users Start Menu (CommonStartMenu) and removes it
 * again, logging success or failure. Neither method passes exceptions on, because both catch and
 * log them.
 */
using System;
using InstallerNetLib.Logging;

namespace InstallerNetLib.FileSystem
{
    public class StartMenuShortcut : ShortcutBase
    {
        public override void Install(string bundleDisplayName, string installationPath)
        {
            try
            {
                SessionLogger.Info("install bundle = '" + bundleDisplayName + "', path = '" + installationPath + "'");
                // installationPath must be the full path of the file to launch, not a folder,
                // because the base class requires an existing file.
                if (InstallShortcut(installationPath, Environment.SpecialFolder.CommonStartMenu, bundleDisplayName))
                {
                    SessionLogger.Info("install bundle = '" + bundleDisplayName + "', path = '" + installationPath + "', success!");
                }
                else
                {
                    SessionLogger.Error("install bundle = '" + bundleDisplayName + "', path = '" + installationPath + "', failed!");
                }
            }
            catch (Exception ex)
            {
                WixLogger.Exception(this.GetType().Name + " - Install", ex);
            }
        }

        public override void Remove(string bundleDisplayName)
        {
            try
            {
                // A shortcut that is already missing also counts as a failure here and is logged
                // as an error.
                if (RemoveShortcut(Environment.SpecialFolder.CommonStartMenu, bundleDisplayName))
                {
                    SessionLogger.Info("remove bundle = '" + bundleDisplayName + "', success!");
                }
                else
                {
                    SessionLogger.Error("remove bundle = '" + bundleDisplayName + "', failed!");
                }
            }
            catch (Exception ex)
            {
                WixLogger.Exception(this.GetType().Name + " - Remove", ex);
            }
        }
    }
}
