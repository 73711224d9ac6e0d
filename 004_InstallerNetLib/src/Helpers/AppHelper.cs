/*
 * Reports the main executable of the current process: its file name, with or without extension, or
 * its directory. Both lookups read Process.GetCurrentProcess().MainModule and give an empty string
 * when it is null. GetAppDir reaches that path through GetAppFullPath and also gives an empty
 * string when the file does not exist or has no directory name.
 */
using System.Diagnostics;
using System.IO;

namespace InstallerNetLib.Helpers
{
    /// <summary>
    /// Application specific information
    /// </summary>
    public static class AppHelper
    {
        /// <summary>
        /// Name of process executable file path
        /// </summary>
        /// <returns>Process name</returns>
        public static string GetProcessName(bool withExtension = false)
        {
            var res = string.Empty;
            var process = Process.GetCurrentProcess();
            if (process.MainModule != null)
            {
                var fileInfo = new FileInfo(process.MainModule.FileName);
                if (withExtension)
                {
                    res = fileInfo.Name;
                }
                else
                {
                    // Keeps Name.Length - Extension.Length characters. For "setup.exe" that is 9 -
                    // 1 - 4 + 1 = 5, giving "setup"; a name without an extension has an empty
                    // Extension and comes back whole.
                    res = fileInfo.Name.Substring(0, fileInfo.Name.Length - 1 - fileInfo.Extension.Length + 1);
                }
            }
            return res;
        }
        
        /// <summary>
        /// Get directory where executable resides, not the working directory.
        /// </summary>
        /// <returns></returns>
        public static string GetAppDir()
        {
            string res = string.Empty;
            var fullPathStr = GetAppFullPath();
            var fileInfo = new FileInfo(fullPathStr);
            if (fileInfo.Exists)
            {
                if (!string.IsNullOrEmpty(fileInfo.DirectoryName))
                {
                    res = fileInfo.DirectoryName;
                }
            }
            return res;
        }

        static string GetAppFullPath()
        {
            var res = string.Empty;
            var process = Process.GetCurrentProcess();
            if (process.MainModule != null)
            {
                res = process.MainModule.FileName;
            }
            return res;
        }
    }
}
