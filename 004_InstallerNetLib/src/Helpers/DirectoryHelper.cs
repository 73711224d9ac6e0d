using System.IO;
using System.Reflection;

namespace InstallerNetLib.Helpers
{
    public static class DirectoryHelper
    {
        /// <summary>
        /// The executable of the running process, e.g. the PostProcessor in its temporary folder.
        /// </summary>
        public static FileInfo GetRunningExecutableFileInfo()
        {
            return new FileInfo((Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly()).Location);
        }

        public static string FindFilenameOfExecutingAssembly()
        {
            return Path.GetFileName(Assembly.GetExecutingAssembly().Location);
        }
    }
}
