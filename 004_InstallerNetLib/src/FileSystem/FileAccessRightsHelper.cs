/*
 * Adds an allow rule for the Everyone group to a folder's access control list, either for one
 * folder or for the folder and all its subfolders.
 */
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;

namespace InstallerNetLib.FileSystem
{
    /// <summary>
    /// Grants all users rights on folders that several installer processes and users share.
    /// </summary>
    public static class FileAccessRightsHelper
    {
        public static void AddAccessRightsToDirectory(string path, FileSystemRights rights)
        {
            var directory = new DirectoryInfo(path);
            var security = directory.GetAccessControl();
            // The rule is inherited by subfolders and files; AddAccessRule merges it with an
            // existing allow rule for the same group.
            security.AddAccessRule(new FileSystemAccessRule(new SecurityIdentifier(WellKnownSidType.WorldSid, null), rights,
                InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit, PropagationFlags.None, AccessControlType.Allow));
            directory.SetAccessControl(security);
        }

        public static void AddRightsToDirectoryRecursive(string path, FileSystemRights rights)
        {
            AddAccessRightsToDirectory(path, rights);
            // Every subfolder also gets the rule explicitly, on top of what it inherits from the
            // top folder.
            foreach (var directory in Directory.GetDirectories(path, "*", SearchOption.AllDirectories))
            {
                AddAccessRightsToDirectory(directory, rights);
            }
        }
    }
}
